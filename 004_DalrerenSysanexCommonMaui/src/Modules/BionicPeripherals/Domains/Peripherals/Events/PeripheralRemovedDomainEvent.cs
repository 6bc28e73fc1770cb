/*
 * Domain event record that carries only the removed peripheral's string id.
 */
using Dalreren.Sysanex.Common.Maui.SharedKernel;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals.Events;

public sealed record PeripheralRemovedDomainEvent(
    string PeripheralId) : DomainEventBase
{
}

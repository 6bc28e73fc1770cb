/*
 * Domain event record that carries only the changed peripheral's string id.
 */
using Dalreren.Sysanex.Common.Maui.SharedKernel;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals.Events;

public sealed record PeripheralChangedDomainEvent(
    string PeripheralId) : DomainEventBase
{
}

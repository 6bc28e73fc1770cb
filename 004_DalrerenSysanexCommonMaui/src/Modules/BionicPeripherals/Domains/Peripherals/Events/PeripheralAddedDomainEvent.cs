/*
 * Domain event record that carries only the added peripheral's string id.
 */
using Dalreren.Sysanex.Common.Maui.SharedKernel;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals.Events;

public sealed record PeripheralAddedDomainEvent(
    string PeripheralId) : DomainEventBase
{
}

/*
 * Dispatches, then clears, the domain events of the given entities.
 */
namespace Dalreren.Sysanex.Common.Maui.SharedKernel
{
    public interface IDomainEventDispatcher
    {
        Task DispatchAndClearEvents(IEnumerable<IHaveDomainEvents> entitiesWithDomainEvents);
    }
}

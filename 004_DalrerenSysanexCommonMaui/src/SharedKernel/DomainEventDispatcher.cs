/*
 * Publishes each entity's pending domain events through the Mediator publisher, one at a time and
 * in order, awaiting each before the next.
 */
using Mediator;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel;

public sealed class DomainEventDispatcher(IPublisher publisher) 
    : IDomainEventDispatcher
{
    public async Task DispatchAndClearEvents(IEnumerable<IHaveDomainEvents> entitiesWithDomainEvents)
    {
        foreach (IHaveDomainEvents entityWithDomainEvents in entitiesWithDomainEvents)
        {
            // take a snapshot so the entity can raise new events while we iterate
            var events = entityWithDomainEvents.DomainEvents.ToArray();
            // Clearing before publishing means that events raised by handlers stay queued on the
            // entity for a later dispatch.
            entityWithDomainEvents.ClearDomainEvents();

            foreach (var domainEvent in events)
            {
                await publisher.Publish(domainEvent).ConfigureAwait(false);
            }
        }
    }
}

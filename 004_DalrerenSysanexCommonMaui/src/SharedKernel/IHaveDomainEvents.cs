/*
 * Contract for an entity that exposes its pending domain events and can clear them.
 */
namespace Dalreren.Sysanex.Common.Maui.SharedKernel
{
    public interface IHaveDomainEvents
    {
        IEnumerable<DomainEventBase> DomainEvents { get; }
        void ClearDomainEvents();
    }
}

/*
 * Base record for domain events, publishable as Mediator notifications.
 */
using Mediator;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel;

public abstract record DomainEventBase : INotification;

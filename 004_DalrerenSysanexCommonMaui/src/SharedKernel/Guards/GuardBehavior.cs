using ErrorOr;

using Mediator;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Guards;

/// <summary>
/// Pipeline step that runs every matching guard before the handler and returns the first guard
/// error as the response.
/// </summary>
public sealed class GuardBehavior<TMessage, TResponse>(IEnumerable<IGuardEvaluator> evaluators)
    : IPipelineBehavior<TMessage, TResponse>
    where TMessage : IGuardedRequest
    where TResponse : IErrorOr
{
    public async ValueTask<TResponse> Handle(
        TMessage message,
        MessageHandlerDelegate<TMessage, TResponse> next,
        CancellationToken cancellationToken)
    {
        // Guards run one at a time in registration order; the first error stops the loop, so later
        // guards and the handler never run.
        foreach (IGuardEvaluator evaluator in evaluators.Where(e => e.CanEvaluate(message)))
        {
            ErrorOr<Success> result = await evaluator.EvaluateAsync(message, cancellationToken);
            // The errors convert to TResponse at runtime through the implicit conversion that
            // ErrorOr<T> defines from a list of errors.
            if (result.IsError)
                return (TResponse)(dynamic)result.Errors;
        }

        return await next(message, cancellationToken);
    }
}

using ErrorOr;
using FluentValidation;
using Mediator;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Validations;

/// <summary>
/// Pipeline behavior that automatically validates every request before it reaches the actual handler.
/// </summary>
/// <typeparam name="TRequest">The type of the request being validated.</typeparam>
/// <typeparam name="TResponse">The type of the response expected from the handler.</typeparam>
public sealed class ValidationBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : IMessage
    where TResponse : IErrorOr
{
    private readonly IEnumerable<IValidator<TRequest>> _validators;

    public ValidationBehavior(IEnumerable<IValidator<TRequest>> validators)
        => _validators = validators;

    /// <summary>
    /// Validates the incoming request using all registered FluentValidation validators.
    /// If any validation fails, returns an error response immediately without calling the next handler.
    /// If all validations pass, continues to the next handler in the pipeline.
    /// </summary>
    /// <param name="message">The request message from the client.</param>
    /// <param name="next">The delegate to call to proceed to the next handler in the pipeline.</param>
    /// <param name="cancellationToken">Token to cancel the operation.</param>
    /// <returns>A validation error response if validation fails, otherwise the result from the next handler.</returns>
    public async ValueTask<TResponse> Handle(TRequest message, MessageHandlerDelegate<TRequest, TResponse> next, CancellationToken cancellationToken)
    {
        // Only proceed if validators are registered for this request type
        if (_validators.Any())
        {
            // All validators share this one context.
            var context = new FluentValidation.ValidationContext<TRequest>(message);

            // Every validator runs concurrently, so all failures are reported rather than just the
            // first.
            var validationResults = await Task.WhenAll(
                _validators.Select(v => v.ValidateAsync(context, cancellationToken)));

            // Only failing results contribute errors, because a valid result has none.
            if (validationResults.Any(x => x.IsValid is false))
            {
                // Convert all validation failures into errors and combine them into a single error group.
                var errors = validationResults
                    .SelectMany(x => x.Errors.ConvertAll(error =>
                        Error.Validation(error.PropertyName, error.ErrorMessage)));

                // The dynamic cast resolves at runtime through TResponse's conversion from
                // List<Error>. A TResponse without such a conversion throws a runtime binder
                // exception here.
                return (dynamic)errors.ToList();
            }
        }

        return await next(message, cancellationToken);
    }
}

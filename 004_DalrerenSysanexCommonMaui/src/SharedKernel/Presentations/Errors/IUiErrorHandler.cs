/*
 * UI error handler: CanHandle tests an error list, Order is an integer ranking value, and
 * HandleAsync handles the errors asynchronously.
 */
using ErrorOr;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Presentations.Errors
{
    public interface IUiErrorHandler
    {
        int Order { get; }

        bool CanHandle(IReadOnlyList<Error> errors);

        Task HandleAsync(IReadOnlyList<Error> errors, CancellationToken ct = default);
    }

}

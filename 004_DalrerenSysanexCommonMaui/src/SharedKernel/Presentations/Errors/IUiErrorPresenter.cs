/*
 * Presents a list of ErrorOr errors to the user; the call can be cancelled.
 */
using ErrorOr;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Presentations.Errors
{
    public interface IUiErrorPresenter
    {
        Task PresentAsync(IReadOnlyList<Error> errors, CancellationToken ct = default);
    }
}

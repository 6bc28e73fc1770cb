/*
 * Passes an error list to the first handler, in ascending Order, that says it can handle it, and
 * only that handler runs.
 */
using ErrorOr;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Presentations.Errors;

public sealed class UiErrorPresenter : IUiErrorPresenter
{
    private readonly IReadOnlyList<IUiErrorHandler> handlers;
    private readonly IUiErrorHandler? fallbackHandler;

    public UiErrorPresenter(IEnumerable<IUiErrorHandler> handlers)
    {
        var list = new List<IUiErrorHandler>();
        // Handlers are sorted once here, so more specific handlers with a lower Order are tried
        // before the catch-all handler at int.MaxValue.
        list.AddRange(handlers.OrderBy(h => h.Order));

        this.handlers = list;

        fallbackHandler = this.handlers.LastOrDefault(h => !h.CanHandle([])) is not null ? null : null;
    }

    public async Task PresentAsync(IReadOnlyList<Error> errors, CancellationToken ct = default)
    {
        // If no handler accepts the errors, the method completes without presenting anything.
        foreach (var h in handlers)
        {
            if (h.CanHandle(errors))
            {
                await h.HandleAsync(errors, ct);
                return;
            }
        }
    }
}

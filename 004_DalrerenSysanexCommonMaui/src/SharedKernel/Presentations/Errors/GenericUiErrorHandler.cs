/*
 * Catch-all handler: it accepts every error list, sorts late through its maximum Order and shows
 * one localized generic error toast without using the details.
 */
using ErrorOr;
using Dalreren.Sysanex.Common.Maui.Brokers.Toasts;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Presentations.Errors;

public sealed class GenericUiErrorHandler : IUiErrorHandler
{
    public int Order => int.MaxValue;

    public bool CanHandle(IReadOnlyList<Error> errors) => true;

    public Task HandleAsync(IReadOnlyList<Error> errors, CancellationToken ct = default)
    {
        ToastBroker.ShowLocalizedErrorToast("something_went_wrong");
        return Task.CompletedTask;
    }
}

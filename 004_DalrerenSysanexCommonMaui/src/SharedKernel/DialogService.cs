/*
 * Shows popup views over the current Shell page through the toolkit popup service and turns each
 * outcome into a confirmed or cancelled result record. The untyped pair of methods carries only a
 * yes/no answer, while the typed pair carries a response object. A popup ends when the matching
 * ClosePopupAsync overload is called with the result type its opener awaits. Every popup shares
 * one set of options built in the constructor.
 */
using System.Diagnostics;
using CommunityToolkit.Maui;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel;

public sealed record DialogResult
{
    public bool IsConfirmed { get; init; }
    public bool IsCancelled => !IsConfirmed;

    public static DialogResult Confirmed() => new() { IsConfirmed = true };
    public static DialogResult Cancelled() => new() { IsConfirmed = false };
}

/// Typed result version bound to non-nullable TResult
public sealed record DialogResult<TResult> where TResult : class
{
    public bool IsConfirmed { get; init; }
    public bool IsCancelled => !IsConfirmed;
    public TResult? Result { get; init; }

    public static DialogResult<TResult> Confirmed(TResult result) => new() { IsConfirmed = true, Result = result };

    public static DialogResult<TResult> Cancelled() => new() { IsConfirmed = false };
}

public sealed class DialogService
{
    private readonly IPopupService _popupService;
    private readonly PopupOptions _options;

    public DialogService(IPopupService popupService)
    {
        // Tapping outside is turned off, so a popup ends only through a close call. The rounded
        // shape, the missing shadow and the overlay colour apply to every popup this service
        // opens.
        _options = new PopupOptions()
        {
            CanBeDismissedByTappingOutsideOfPopup = false,
            Shape = new Microsoft.Maui.Controls.Shapes.RoundRectangle()
            {
                CornerRadius = 8,
                StrokeThickness = 0
            },
            Shadow = null,
            PageOverlayColor = Color.FromArgb("#80000000")
        };

        _popupService = popupService;
    }

    public async Task<DialogResult> ShowPopupAsync<T>(IDictionary<string, object>? shellParameters = null)
        where T : View
    {
        try
        {
            var result = await _popupService.ShowPopupAsync<T, DialogResult>(
                Shell.Current,
                _options,
                shellParameters);

            // A popup that closes without passing a DialogResult yields a null result, which is
            // reported as cancelled.
            return result.Result ?? DialogResult.Cancelled();
        }
        catch (Exception ex)
        {
            // Any exception while opening or awaiting the popup calls Debugger.Break and is then
            // reported as a cancellation, so callers never see the exception.
            Debugger.Break();
            return DialogResult.Cancelled();
        }
    }

    public async Task<DialogResult<TResponse>> ShowPopupAsync<TRequest, TResponse>(
        IDictionary<string, object>? shellParameters = null)
        where TRequest : View
        where TResponse : class // <- keeps TResponse non-nullable
    {
        try
        {
            var result = await _popupService.ShowPopupAsync<TRequest, TResponse>(
                Shell.Current,
                _options,
                shellParameters);

            // Confirmation is inferred only from a non-null response; closing with null counts as
            // cancelled.
            return result.Result is not null
                ? DialogResult<TResponse>.Confirmed(result.Result)
                : DialogResult<TResponse>.Cancelled();
        }
        catch (Exception ex)
        {
            Debugger.Break();
            return DialogResult<TResponse>.Cancelled();
        }
    }

    public async Task ClosePopupAsync(DialogResult result)
    {
        try
        {
            // The type argument is DialogResult so that it matches the type the untyped
            // ShowPopupAsync is waiting for.
            await _popupService.ClosePopupAsync<DialogResult>(Shell.Current, result);
        }
        catch (Exception ex)
        {
            Debugger.Break();
        }
    }

    public async Task ClosePopupAsync<TResponse>(TResponse result)
        where TResponse : class // <- keeps TResponse non-nullable
    {
        try
        {
            await _popupService.ClosePopupAsync(Shell.Current, result);
        }
        catch (Exception ex)
        {
            Debugger.Break();
        }
    }
}

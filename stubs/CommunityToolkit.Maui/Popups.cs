// Stand-in for CommunityToolkit.Maui's popup service (IPopupService, PopupOptions, IPopupResult):
// a popup is the view T shown on a modal page over a tinted overlay; closing it pops that page and
// hands the result to the caller awaiting ShowPopupAsync.
using CommunityToolkit.Maui.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core
{
    public interface IPopupResult<out TResult>
    {
        TResult? Result { get; }
        bool WasDismissedByTappingOutsideOfPopup { get; }
    }
}

namespace CommunityToolkit.Maui
{
    public class PopupOptions
    {
        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;
        public IShape? Shape { get; set; }
        public Shadow? Shadow { get; set; }
        public Color PageOverlayColor { get; set; } = Color.FromArgb("#80000000");
    }

    public interface IPopupService
    {
        Task<IPopupResult<TResult>> ShowPopupAsync<T, TResult>(Shell shell, PopupOptions? options = null, IDictionary<string, object>? shellParameters = null, CancellationToken token = default) where T : View;
        Task ClosePopupAsync<TResult>(Shell shell, TResult result, CancellationToken token = default);
    }

    public sealed class PopupService(IServiceProvider services) : IPopupService
    {
        private sealed record PopupResult<TResult>(TResult? Result, bool WasDismissedByTappingOutsideOfPopup) : IPopupResult<TResult>;

        private sealed class PopupPage(Func<object?, bool, bool> complete) : ContentPage
        {
            public bool Complete(object? result, bool outside) => complete(result, outside);
        }

        public async Task<IPopupResult<TResult>> ShowPopupAsync<T, TResult>(Shell shell, PopupOptions? options = null, IDictionary<string, object>? shellParameters = null, CancellationToken token = default) where T : View
        {
            token.ThrowIfCancellationRequested();
            options ??= new PopupOptions();
            // Unlike the toolkit's service, this creates T even when it is not registered; the
            // toolkit resolves popup views from the container, where they must be registered.
            var view = ActivatorUtilities.GetServiceOrCreateInstance<T>(services);
            // Shell parameters reach the popup the way Shell query parameters reach a page.
            if (shellParameters is not null && (view.BindingContext ?? view) is IQueryAttributable attributable)
                attributable.ApplyQueryAttributes(shellParameters);

            var completion = new TaskCompletionSource<IPopupResult<TResult>>();
            PopupPage page = null!;
            page = new PopupPage((result, outside) =>
            {
                if (result is not null && result is not TResult)
                    return false;
                return completion.TrySetResult(new PopupResult<TResult>((TResult?)result, outside));
            })
            {
                BackgroundColor = Colors.Transparent,
                Content = new Grid
                {
                    BackgroundColor = options.PageOverlayColor,
                    Children =
                    {
                        new Border
                        {
                            StrokeShape = options.Shape,
                            Shadow = options.Shadow,
                            Content = view,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center
                        }
                    }
                }
            };
            if (options.CanBeDismissedByTappingOutsideOfPopup)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += async (_, e) =>
                {
                    if (e.GetPosition(view) is { } p && p.X >= 0 && p.Y >= 0 && p.X <= view.Width && p.Y <= view.Height)
                        return;
                    if (page.Complete(null, true))
                        await shell.Navigation.PopModalAsync(false);
                };
                page.Content.GestureRecognizers.Add(tap);
            }

            using var registration = token.Register(() => completion.TrySetCanceled(token));
            await shell.Navigation.PushModalAsync(page, false);
            return await completion.Task;
        }

        public async Task ClosePopupAsync<TResult>(Shell shell, TResult result, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            if (shell.Navigation.ModalStack.LastOrDefault() is not PopupPage page)
                throw new InvalidOperationException("No popup is open.");
            if (!page.Complete(result, false))
                throw new InvalidOperationException($"The open popup does not return {typeof(TResult).Name}.");
            await shell.Navigation.PopModalAsync(false);
        }
    }
}

/*
 * Routes page navigation through the current Shell, running every Shell call on the main thread
 * via MainThread so callers may await from background threads.
 */
using PelteMex.Resources.Styles;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelteMex.Brokers.Navigations;

public class NavigationBroker : INavigationBroker
{
    public async Task NavigateBackAsync()
    {
        await MainThread.InvokeOnMainThreadAsync(async ()
            => await Shell.Current.Navigation.PopAsync());
    }

    public async Task NavigateToRootAsync()
    {
        await MainThread.InvokeOnMainThreadAsync(async ()
            => await Shell.Current.Navigation.PopToRootAsync());
    }

    public async Task NavigateToNewRootAsync(Type type)
    {
        // The triple-slash absolute route uses the short type Name and replaces the navigation
        // stack, so it depends on a Shell route of that name, unlike NavigateToAsync, which uses
        // the FullName key set by RegisterRoute.
        await MainThread.InvokeOnMainThreadAsync(async ()
            => await Shell.Current.GoToAsync($"///{type.Name}"));
    }

    public async Task NavigateToAsync(Type type)
    {
        await MainThread.InvokeOnMainThreadAsync(async ()
            => await Shell.Current.GoToAsync($"{type.FullName}"));
    }

    public async Task NavigateToAsync(Type type, IDictionary<string, object> parameters)
    {
        await MainThread.InvokeOnMainThreadAsync(async ()
            => await Shell.Current.GoToAsync($"{type.FullName}", parameters));
    }

    public async Task NavigateToExternalBrowserUriAsync(string uri)
    {
        await Browser.Default.OpenAsync(uri);
    }

    public void RegisterRoute(Type type)
    {
        ArgumentNullException.ThrowIfNull(type, "type");
        // Only a direct ContentPage subclass passes; a page deriving from another page class is
        // rejected.
        if (type.BaseType != typeof(ContentPage))
            throw new ArgumentException("Type must be ContentPage", nameof(type));

        Routing.RegisterRoute(type.FullName, type);
    }
}

/*
 * Page navigation by page type: register routes, push with optional parameters, go back, reset the
 * root, or open an external browser.
 */
namespace PelteMex.Brokers.Navigations
{
    public interface INavigationBroker
    {
        void RegisterRoute(Type type);
        Task NavigateToAsync(Type type);
        Task NavigateToAsync(Type type, IDictionary<string, object> parameters);
        Task NavigateBackAsync();
        Task NavigateToRootAsync();
        /// <summary>
        /// Replaces the navigation root with the given type, unlike NavigateToRootAsync, which
        /// takes no type.
        /// </summary>
        Task NavigateToNewRootAsync(Type type);
        Task NavigateToExternalBrowserUriAsync(string uri);
    }
}

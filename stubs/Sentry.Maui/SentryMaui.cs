// Stand-in for the Sentry.Maui package (not served here): UseSentry(options => ...) configures and
// starts the served Sentry SDK, and records the MAUI breadcrumbs the options ask for (pages
// appearing with their titles, buttons clicked with their text).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Sentry;
using Sentry.Maui;

namespace Sentry.Maui
{
    public class SentryMauiOptions : SentryOptions
    {
        public bool IncludeTitleInBreadcrumbs { get; set; }
        public bool IncludeTextInBreadcrumbs { get; set; }
        /// <summary>Kept for the caller; a host without a screen has nothing to capture.</summary>
        public bool AttachScreenshot { get; set; }
    }
}

namespace Microsoft.Maui.Hosting
{
    public static class SentryMauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryMauiOptions> configureOptions)
        {
            var options = new SentryMauiOptions();
            configureOptions(options);
            SentrySdk.Init(options);
            builder.Services.AddSingleton(options);

            // The app's IApplication is decorated so its pages and buttons leave breadcrumbs.
            var descriptor = builder.Services.LastOrDefault(d => d.ServiceType == typeof(IApplication));
            if (descriptor is not null)
                builder.Services.Replace(ServiceDescriptor.Singleton<IApplication>(services =>
                {
                    var application = descriptor.ImplementationInstance as IApplication
                        ?? descriptor.ImplementationFactory?.Invoke(services) as IApplication
                        ?? (IApplication)ActivatorUtilities.CreateInstance(services, descriptor.ImplementationType!);
                    if (application is Application app)
                        Track(app, options);
                    return application;
                }));

            return builder;
        }

        private static void Track(Application app, SentryMauiOptions options)
        {
            app.PageAppearing += (_, page) => SentrySdk.AddBreadcrumb(
                options.IncludeTitleInBreadcrumbs && !string.IsNullOrEmpty(page.Title) ? page.Title : page.GetType().Name,
                "navigation", "navigation", new Dictionary<string, string> { ["page"] = page.GetType().FullName ?? "" });
            EventHandler clicked = (sender, _) =>
            {
                var button = (Button)sender!;
                SentrySdk.AddBreadcrumb(
                    options.IncludeTextInBreadcrumbs && !string.IsNullOrEmpty(button.Text) ? $"{nameof(Button)} \"{button.Text}\" clicked" : $"{nameof(Button)} clicked",
                    "ui.click", "user", button.AutomationId is { } id ? new Dictionary<string, string> { ["automationId"] = id } : null);
            };
            app.DescendantAdded += (_, e) =>
            {
                if (e.Element is not Button button) return;
                button.Clicked -= clicked;
                button.Clicked += clicked;
            };
        }
    }
}

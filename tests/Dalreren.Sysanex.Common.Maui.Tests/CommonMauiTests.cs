/*
 * Builds the common MAUI layer once in a console host, backed by a SQLite file in a fresh temp
 * folder, and checks what it registers and how its clients behave. The lazy Host runs the builder
 * the first time Services is used, and that same run fills the list of descriptors UseCommonMaui
 * added by comparing the service collection before and after the call. All tests share one
 * provider, one database and process-wide settings, so whatever one test leaves behind stays
 * visible to the rest.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Dalreren.Sysanex.Common.Extensions;
using Dalreren.Sysanex.Common.Maui.Clients.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Clients.Connectivities;
using Dalreren.Sysanex.Common.Maui.Clients.LocalNotifications;
using Dalreren.Sysanex.Common.Maui.Extensions;
using Dalreren.Sysanex.Common.Maui.Models.Clients.BiometricAuthentications.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Connectivities.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.BiometricAuthentications.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications;
using Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.LocalNotifications.Exceptions;
using Dalreren.Sysanex.Common.Models;
using LocalizationResourceManager.Maui;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Windows.AppNotifications;
using MiraTor.Db;
using Xunit;

namespace Dalreren.Sysanex.Common.Maui.Tests;

public class TestApp : Application
{
    protected override Window CreateWindow(IActivationState? activationState) => new(new ContentPage());
}

/// <summary>The app is built as 005's MauiProgram does, in the console host, once for all tests.</summary>
public class CommonMauiTests
{
    static readonly string Folder = Directory.CreateTempSubdirectory().FullName;
    static readonly ResourceManager AppResources = new("Dalreren.Sysanex.Common.Maui.Tests.Resources", typeof(TestApp).Assembly);
    /// <summary>
    /// Stays empty until the host's build lambda runs, so read it only after something has touched
    /// Services.
    /// </summary>
    static List<ServiceDescriptor> registered = [];
    static readonly Lazy<ConsoleHost.Host> Host = new(() => ConsoleHost.Host.Start(() =>
    {
        var builder = MauiApp.CreateBuilder().UseMauiApp<TestApp>();
        // Snapshot of the descriptors present before UseCommonMaui, so the filter after the call
        // keeps only what that call and its configurator added.
        var before = builder.Services.ToHashSet();
        // The same options serve both the context factory given to the configurator and the
        // seeding below, so both use one database file.
        var options = new DbContextOptionsBuilder<AppDbContext>().UseSqlite($"Data Source={Path.Combine(Folder, "MiraTor.db")}").Options;
        builder.UseCommonMaui(new() { App = "MiraTor", ApiBaseUrl = "http://127.0.0.1:9/", DefaultResourceManager = AppResources },
            configurator => configurator.UseDbContext(_ => new AppDbContext(options)));
        registered = builder.Services.Where(d => !before.Contains(d)).ToList();
        using (var db = new AppDbContext(options)) // the app's seeding stores its languages (005's MauiProgram)
            db.Add(new Language { Id = "en-US", Name = "English", NativeName = "English", TwoLetterISOLanguageName = "en" }).Context.SaveChanges();
        var app = builder.Build();
        app.Services.UseDalrerenSysanexCommon();
        return app;
    }, Folder, typeof(TestApp).Assembly));
    static IServiceProvider Services => Host.Value.Services;

    [Fact]
    public void Every_service_UseCommonMaui_registers_resolves()
    {
        // Touching Services here starts the host before registered is read, because reading
        // registered first would see an empty list.
        using var scope = Services.CreateScope();
        var failures = registered.Select(d =>
        {
            // Open generic registrations are closed over TestApp: a descriptor for an open IFoo<>
            // is resolved as IFoo<TestApp>.
            var type = d.ServiceType.IsGenericTypeDefinition ? d.ServiceType.MakeGenericType(typeof(TestApp)) : d.ServiceType;
            // Keyed descriptors resolve with their key. A success yields null, a failure yields
            // its type and innermost message, and OfType keeps only the strings.
            try { _ = d.IsKeyedService ? scope.ServiceProvider.GetRequiredKeyedService(type, d.ServiceKey) : scope.ServiceProvider.GetRequiredService(type); return null; }
            catch (Exception e) { return $"{type}: {e.GetBaseException().Message}"; }
        }).OfType<string>().ToList();
        // Guards the before/after diff, since an empty failure list would prove nothing if the
        // diff had captured little or nothing.
        Assert.True(registered.Count > 30);
        Assert.True(failures.Count == 0, string.Join("\n", failures));
    }

    [Fact]
    public void Text_comes_from_the_stored_translation_of_the_current_culture_else_from_the_app_resources()
    {
        using (var db = Manager.Instance.GetContext()!)
        {
            // Dutch gets a stored translation of Login whose text holds an escaped ampersand, the
            // term's own text serves as the fallback, and this test stores nothing for Cancel.
            db.AddRange(new Language { Id = "nl-NL", Name = "Dutch", NativeName = "Nederlands", TwoLetterISOLanguageName = "nl" },
                new TranslationTerm { Id = "Login", Text = "Log in", Note = "" },
                new Translation { Id = "Login_nl-NL", TranslationTermId = "Login", LanguageId = "nl-NL", AuthorId = "A", Text = "Inloggen &amp; verder" });
            db.SaveChanges();
        }
        var localization = Services.GetRequiredService<ILocalizationResourceManager>();
        localization.CurrentCulture = new CultureInfo("nl-NL");
        // Expects the entity to come back as a plain ampersand, and expects Cancel from the app
        // resources because no stored text was added for it.
        Assert.Equal(("Inloggen & verder", "Cancel"), (localization["Login"], localization["Cancel"]));
        localization.CurrentCulture = new CultureInfo("fr-FR");
        Assert.Equal("Log in", localization["Login"]);
    }

    [Fact]
    public async Task Notifications_reach_the_notification_manager_their_taps_come_back_and_invalid_ones_are_rejected()
    {
        var client = Services.GetRequiredService<ILocalNotificationsClient>();
        LocalNotification? tapped = null;
        using var subscription = client.RetrieveNotificationTappedObservable().Subscribe(n => tapped = n);
        Assert.True(await client.RequestNotificationPermission());
        Assert.True(await client.ShowNotificationAsync(new() { Id = 3, Title = "Update", Subtitle = "Knee 42", Description = "Done", Route = "//validation" }));
        // Takes the most recent entry in the manager's Shown list, which is the notification just
        // shown.
        var shown = AppNotificationManager.Default.Shown[^1];
        Assert.Equal(["Update", "Knee 42", "Done"], XDocument.Parse(shown.Payload).Descendants("text").Select(t => t.Value));
        // Invoking the shown notification acts as the user's tap, which the client reports through
        // the observable subscribed above.
        AppNotificationManager.Default.Invoke(shown);
        Assert.Equal((3, "Update", "//validation"), (tapped!.Id, tapped.Title, tapped.Route));
        // The client maps no exception: the service's validation exception reaches the caller.
        var error = await Assert.ThrowsAsync<LocalNotificationValidationException>(() => client.ShowNotificationAsync(new() { Title = " ", Subtitle = "s", Description = "d" }));
        Assert.IsType<InvalidLocalNotificationException>(error.InnerException);
    }

    [Fact]
    public void Connectivity_follows_the_platform_and_its_failures_reach_the_caller_as_client_exceptions()
    {
        Assert.True(Services.GetRequiredService<IConnectivityClient>().IsConnectedToInternet());
        // Connectivity.Current is process-wide, so the original is kept and put back in finally
        // for the other tests.
        var original = Connectivity.Current;
        var network = new TestConnectivity();
        SetConnectivity(network);
        try
        {
            var client = Services.GetRequiredService<IConnectivityClient>();
            var changes = 0;
            client.RegisterConnectivityChangedEventHandler(() => changes++);
            network.Access = NetworkAccess.Local;
            network.Raise();
            // Local access is not internet access, so the check turns false, and one Raise gives
            // exactly one handler call.
            Assert.Equal((false, 1), (client.IsConnectedToInternet(), changes));
            // A null Access makes NetworkAccess throw, and the client surfaces that as its service
            // exception wrapping the failed-service one.
            network.Access = null;
            Assert.IsType<FailedConnectivityServiceException>(Assert.Throws<ConnectivityClientServiceException>(() => client.IsConnectedToInternet()).InnerException);
            Assert.Throws<ConnectivityClientValidationException>(() => client.RegisterConnectivityChangedEventHandler(null!));
        }
        finally { SetConnectivity(original); }
    }

    [Fact]
    public async Task Biometrics_follow_the_machine_sensor_and_invalid_requests_reach_the_caller_as_client_validation_exceptions()
    {
        var client = Services.GetRequiredService<IBiometricAuthenticationClient>();
        // These variables steer the fingerprint plugin on this host; they are process-wide and
        // remain set after the test.
        Environment.SetEnvironmentVariable("PLUGIN_FINGERPRINT_AVAILABILITY", "NoSensor");
        Assert.False(await client.VerifyBiometricAuthenticationIsAvailableAsync());
        var device = (await client.RetrieveBiometricAuthenticationAsync()).Response;
        Assert.Equal((BiometricAuthenticationAvailability.NotAvailable, BiometricAuthenticationType.None), (device.Availability, device.Type));
        Environment.SetEnvironmentVariable("PLUGIN_FINGERPRINT_AVAILABILITY", "Available");
        Assert.True(await client.VerifyBiometricAuthenticationIsAvailableAsync());
        // Each plugin result string is paired with the IsAuthenticated value it should produce,
        // and the type is Fingerprint either way.
        foreach (var (result, authenticated) in new[] { ("Succeeded", true), ("Failed", false) })
        {
            Environment.SetEnvironmentVariable("PLUGIN_FINGERPRINT_RESULT", result);
            var response = (await client.TryAuthenticateLocallyAsync(new() { Request = new() { Title = "Sign in", Reason = "r", FallbackTitle = "f", CancelTitle = "c" } })).Response;
            Assert.Equal((authenticated, BiometricAuthenticationType.Fingerprint), (response.IsAuthenticated, response.Type));
        }
        var error = await Assert.ThrowsAsync<BiometricAuthenticationClientValidationException>(() => client.TryAuthenticateLocallyAsync(new()));
        Assert.IsType<InvalidBiometricAuthenticationException>(error.InnerException);
    }

    /// <summary>
    /// Connectivity offers no public setter for Current, so its non-public static SetCurrent is
    /// invoked by reflection.
    /// </summary>
    static void SetConnectivity(IConnectivity connectivity) =>
        typeof(Connectivity).GetMethod("SetCurrent", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [connectivity]);

    sealed class TestConnectivity : IConnectivity
    {
        /// <summary>
        /// Starts with internet access; setting it to null makes NetworkAccess throw, imitating a
        /// missing adapter.
        /// </summary>
        public NetworkAccess? Access = NetworkAccess.Internet;
        public NetworkAccess NetworkAccess => Access ?? throw new InvalidOperationException("no network adapter");
        public IEnumerable<ConnectionProfile> ConnectionProfiles => [];
        public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
        public void Raise() => ConnectivityChanged?.Invoke(this, new(NetworkAccess, ConnectionProfiles));
    }
}

/*
 * Wires the shared MAUI layer into a MauiAppBuilder. UseCommonMaui is the entry point: it passes
 * the builder's service collection and configuration to the database and common-service setup,
 * then chains SkiaSharp, jobs, Bluetooth adapters and localization on the builder, and finally
 * registers the MAUI brokers, services and clients. Each step works on the same builder and
 * returns it, so the calls chain fluently. UseCommonMaui does not call ConfigureCommonMauiFonts or
 * ConfigureCommonMauiHandlers, so those must be called separately. All registrations go into
 * builder.Services, so they must run before the app is built.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Extensions;
using Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Brokers.Connectivities;
using Dalreren.Sysanex.Common.Maui.Brokers.DateTimes;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Maui.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Maui.Brokers.Files;
using Dalreren.Sysanex.Common.Brokers.Files;
using Dalreren.Sysanex.Common.Maui.Brokers.Localizations;
using Dalreren.Sysanex.Common.Brokers.Localizations;
using Dalreren.Sysanex.Common.Maui.Brokers.Notifications;
using Dalreren.Sysanex.Common.Maui.Brokers.SecureStorages;
using Dalreren.Sysanex.Common.Maui.Ble.Win;
using Dalreren.Sysanex.Common.Maui.Clients.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Clients.Connectivities;
using Dalreren.Sysanex.Common.Maui.Clients.LocalNotifications;
using Dalreren.Sysanex.Common.Maui.Clients.Launchers;
using Dalreren.Sysanex.Common.Maui.Models.Configurations;
using Dalreren.Sysanex.Common.Maui.Services.Authentications;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.Connectivities;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.LocalNotifications;
using Dalreren.Sysanex.Common.Brokers.LocalStorages;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Maui.Resources;
using SkiaSharp.Views.Maui.Controls.Hosting;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

public static class CommonMauiBuilderExtensions
{
    internal static MauiAppBuilder UseBluetoothLowEnergy(this MauiAppBuilder builder)
    {
        // Both adapters are keyed singletons under the same interface, so a consumer must request
        // one with exactly this key string. A plain, unkeyed request for IPeripheralAdapter
        // matches neither registration. Each key yields one shared instance for the container's
        // lifetime.
        builder.Services.AddKeyedSingleton<IPeripheralAdapter, BleWinAdapter>("BleWinAdapter");
        builder.Services.AddKeyedSingleton<IPeripheralAdapter, VirtualAdapter>("VirtualAdapter");

        return builder;
    }
    
    public static MauiAppBuilder UseCommonMaui(
        this MauiAppBuilder builder,
        CommonMauiConfiguration configuration,
        Action<ManagerConfigurator>? managerConfigurator = null)
    {
        // Database and common services are registered before the MAUI-specific ones below. In
        // Microsoft DI, when one interface is registered more than once, a single-service request
        // gets the last registration. So the broker, service and client registrations further down
        // win over any earlier one for the same interface.
        builder.Services.UseCommonDatabase(builder.Configuration, configureManager: managerConfigurator)
            .UseCommonServices(commonConfiguration: configuration);

        builder.UseSkiaSharp()
            .UseJobs(configuration)
            .UseBluetoothLowEnergy()
            .ConfigureLocalization(configuration);

        // Brokers, services and clients below are all transient, so every resolution builds a new
        // instance.
        builder.RegisterBrokers();
        builder.RegisterServices();
        builder.RegisterClients();

        return builder;
    }

    public static MauiAppBuilder ConfigureCommonMauiFonts(this MauiAppBuilder builder)
    {
        // XAML and code refer to these fonts by alias through FontFamily. Each file name must
        // match a font asset bundled with the app.
        builder.ConfigureFonts(fonts =>
        {
            fonts.AddFont(filename: "Geologica-Light.ttf", alias: "GeologicaLight");
            fonts.AddFont(filename: "Geologica-Regular.ttf", alias: "GeologicaRegular");
            fonts.AddFont(filename: "Geologica-SemiBold.ttf", alias: "GeologicaSemiBold");
        });

        return builder;
    }

    public static MauiAppBuilder ConfigureCommonMauiHandlers(this MauiAppBuilder builder)
    {
        return builder;
    }

    private static void RegisterBrokers(this MauiAppBuilder builder)
    {
        builder.Services.AddTransient<IBiometricAuthenticationBroker, BiometricAuthenticationBroker>();
        builder.Services.AddTransient<IConnectivityBroker, ConnectivityBroker>();
        builder.Services.AddTransient<IDateTimeBroker, DateTimeBroker>();
        builder.Services.AddTransient<IDeviceInfoBroker, MauiDeviceInfoBroker>();
        builder.Services.AddTransient<ILauncherClient, LauncherClient>();
        builder.Services.AddTransient<ILocalStorageBroker, MauiLocalStorageBroker>();
        builder.Services.AddTransient<INotificationBroker, NotificationBroker>();
        builder.Services.AddTransient<ISecureStorageBroker, MauiSecureStorageBroker>();
        builder.Services.AddTransient<IFileBroker, MauiFileBroker>();
    }

    private static void RegisterServices(this MauiAppBuilder builder)
    {
        builder.Services.AddTransient<IBiometricAuthenticationService, BiometricAuthenticationService>();
        builder.Services.AddTransient<IConnectivityService, ConnectivityService>();
        builder.Services.AddTransient<ILocalNotificationService, LocalNotificationService>();
        builder.Services.AddTransient<IAuthenticationService, AuthenticationService>();
    }

    private static void RegisterClients(this MauiAppBuilder builder)
    {
        builder.Services.AddTransient<IBiometricAuthenticationClient, BiometricAuthenticationClient>();
        builder.Services.AddTransient<IConnectivityClient, ConnectivityClient>();
        builder.Services.AddTransient<ILocalNotificationsClient, LocalNotificationsClient>();
    }

    internal static MauiAppBuilder UseJobs(
        this MauiAppBuilder builder,
        CommonMauiConfiguration configuration)
    {
        return builder;
    }

    internal static MauiAppBuilder ConfigureLocalization(
        this MauiAppBuilder builder,
        CommonMauiConfiguration configuration)
    {
        // When no resource manager is configured, localization setup is skipped entirely. That
        // includes the ILocalizationBroker registration below, so this method then leaves that
        // broker unregistered.
        if (configuration.DefaultResourceManager is null)
            return builder;
        
        builder.UseLocalizationResourceManager(settings =>
        {
            // The configured ResourceManager is wrapped in a DbResourceManager before it is handed
            // to the localization library. RestoreLatestCulture(true) turns on the library's
            // culture-restore option.
            settings.AddResource(new DbResourceManager(configuration.DefaultResourceManager));
            settings.RestoreLatestCulture(true);
        });

        // Registered as a singleton, unlike the transient brokers, so one localization broker
        // instance is shared across the app.
        builder.Services.AddSingleton<ILocalizationBroker, LocalizationBroker>();

        return builder;
    }
}

/*
 * Registers the library on a MAUI app builder through UseCommonMaui, which applies jobs, Bluetooth
 * and localization setup and then adds brokers, services and clients to the container. Brokers,
 * services and the notifications client are transient, so each resolution yields a new instance,
 * while the two peripheral adapters are keyed singletons. Localization and its broker are set up
 * only when the configuration carries a default resource manager. Types that resolve services in
 * their constructors, such as the connectivity client and the localized string converter, rely on
 * these registrations.
 */
using System.Net.Http;
using System.Resources;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Brokers.Files;
using Dalreren.Sysanex.Common.Brokers.Localizations;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Maui.Ble.Win;
using Dalreren.Sysanex.Common.Maui.Brokers.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Brokers.Connectivities;
using Dalreren.Sysanex.Common.Maui.Brokers.DateTimes;
using Dalreren.Sysanex.Common.Maui.Brokers.Files;
using Dalreren.Sysanex.Common.Maui.Brokers.Localizations;
using Dalreren.Sysanex.Common.Maui.Brokers.Notifications;
using Dalreren.Sysanex.Common.Maui.Brokers.SecureStorages;
using Dalreren.Sysanex.Common.Maui.Clients.Launchers;
using Dalreren.Sysanex.Common.Maui.Clients.LocalNotifications;
using Dalreren.Sysanex.Common.Maui.Extensions.Localizations;
using Dalreren.Sysanex.Common.Maui.HttpHandlers;
using Dalreren.Sysanex.Common.Maui.Models.Configurations;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.BiometricAuthentications;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.Connectivities;
using Dalreren.Sysanex.Common.Maui.Services.Foundations.LocalNotifications;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

public static class CommonMauiBuilderExtensions
{
    internal static MauiAppBuilder UseBluetoothLowEnergy(this MauiAppBuilder builder)
    {
        // Both adapters share IPeripheralAdapter, so callers must ask for one by its key string
        // rather than by the interface alone.
        builder.Services.AddKeyedSingleton<IPeripheralAdapter, BleWinAdapter>("BleWinAdapter");
        builder.Services.AddKeyedSingleton<IPeripheralAdapter, DummyAdapter>("DummyAdapter");

        return builder;
    }

    public static MauiAppBuilder UseCommonMaui(this MauiAppBuilder builder, CommonMauiConfiguration configuration)
    {
        // ILocalizationBroker comes from ConfigureLocalization in this chain, not from
        // RegisterBrokers below.
        builder
            .UseJobs(configuration)
            .UseBluetoothLowEnergy()
            .ConfigureLocalization(configuration);

        // Brokers, then services, then clients; the container resolves lazily, so this order does
        // not limit which types may depend on which.
        RegisterBrokers(builder);
        RegisterServices(builder);
        RegisterClients(builder);

        return builder;
    }

    private static void RegisterBrokers(MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.Services.AddTransient<IBiometricAuthenticationBroker, BiometricAuthenticationBroker>();
        mauiAppBuilder.Services.AddTransient<IConnectivityBroker, ConnectivityBroker>();
        mauiAppBuilder.Services.AddTransient<IDateTimeBroker, DateTimeBroker>();
        mauiAppBuilder.Services.AddTransient<Common.Brokers.DeviceInfos.IDeviceInfoBroker, Maui.Brokers.DeviceInfos.MauiDeviceInfoBroker>();
        // LauncherClient is registered here among the brokers, under ILauncherClient.
        mauiAppBuilder.Services.AddTransient<ILauncherClient, LauncherClient>();
        mauiAppBuilder.Services.AddTransient<ILocalStorageBroker, Common.Brokers.LocalStorages.MauiLocalStorageBroker>();
        mauiAppBuilder.Services.AddTransient<INotificationBroker, NotificationBroker>();
        mauiAppBuilder.Services.AddTransient<Common.Brokers.Storages.ISecureStorageBroker, Maui.Brokers.SecureStorages.MauiSecureStorageBroker>();
        mauiAppBuilder.Services.AddTransient<IFileBroker, MauiFileBroker>();
    }

    private static void RegisterServices(MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.Services.AddTransient<IBiometricAuthenticationService, BiometricAuthenticationService>();
        // ConnectivityClient resolves IConnectivityService from this registration.
        mauiAppBuilder.Services.AddTransient<IConnectivityService, ConnectivityService>();
        mauiAppBuilder.Services.AddTransient<ILocalNotificationService, LocalNotificationService>();
    }

    private static void RegisterClients(MauiAppBuilder mauiAppBuilder)
    {
        // LocalNotificationsClient receives its ILocalNotificationService through constructor
        // injection from the registration above.
        mauiAppBuilder.Services.AddTransient<ILocalNotificationsClient, LocalNotificationsClient>();
    }

    internal static MauiAppBuilder UseJobs(this MauiAppBuilder builder, CommonMauiConfiguration configuration)
    {
        if (configuration.DisableJobs)
            return builder;

        return builder;
    }

    internal static MauiAppBuilder ConfigureLocalization(this MauiAppBuilder builder, CommonMauiConfiguration configuration)
    {
        // With no default resource manager, neither the resource settings nor ILocalizationBroker
        // are registered, so resolving ILocalizationBroker, as LocalizedStringConverter does,
        // would fail.
        if (configuration.DefaultResourceManager == null)
        {
            return builder;
        }

        builder.UseLocalizationResourceManager(settings =>
        {
            // The configured ResourceManager is wrapped in DbResourceManager before it is added as
            // a resource.
            settings.AddResource(new Resources.DbResourceManager(configuration.DefaultResourceManager));
            // RestoreLatestCulture(true) turns on restoring the previously chosen culture.
            settings.RestoreLatestCulture(true);
        });

        builder.Services.AddTransient<ILocalizationBroker, LocalizationBroker>();

        return builder;
    }
}

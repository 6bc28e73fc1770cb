/*
 * Gives the host its entry points for wiring up the common library. UseCommonDatabase passes the
 * configuration root and seeding choice to the Manager singleton before the service provider
 * exists. Once the provider is built, UseDalrerenSysanexCommon hands it to the same Manager.
 * UseCommonServices registers the socket, serial, cloud, localization and device services only for
 * non-server apps. It registers the logging, sync packet and IO services in every mode.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Brokers.DateTimes;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Clients.DeviceInfos;
using Dalreren.Sysanex.Common.Clients.Localizations;
using Dalreren.Sysanex.Common.Clients.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Configurations;
using Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos;
using Dalreren.Sysanex.Common.Services.Foundations.Events;
using Dalreren.Sysanex.Common.Services.Foundations.Localizations;
using Dalreren.Sysanex.Common.Services.Foundations.PeripheralStatistics;
using Dalreren.Sysanex.Common.Services.IOServices;
using Dalreren.Sysanex.Common.Services.SyncPackets;
using Dalreren.Sysanex.Common.Services.TcpClientServices;
using Dalreren.Sysanex.Common.Services.Translations;
using Dalreren.Sysanex.Common.Testing;

namespace Dalreren.Sysanex.Common.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection UseCommonDatabase(
        this IServiceCollection services,
        IConfigurationRoot configurationRoot,
        bool skipSeeding = false,
        Action<ManagerConfigurator> config = null)
    {
        // Manager is configured before the provider exists. UseDalrerenSysanexCommon completes the
        // setup after the build.
        Manager.Instance.Configure(configurationRoot, skipSeeding, services, config);
        return services;
    }

    public static IServiceCollection UseCommonServices(this IServiceCollection services, CommonConfiguration configuration = null)
    {
        // A null configuration counts as a client app, so the client services are registered;
        // ConfigureCloudApi and ConfigureCertificatePinning then return early, so no cloud or
        // pinning setup happens.
        if (configuration?.IsServer != true)
        {
            // tcp client services
            services.AddScoped<ITcpSocketOptions, DefaultTcpSocketOptions>();
            services.AddScoped<ISerialPortAdapterOptions, DefaultSerialPortAdapterOptions>();
            services.AddScoped<IConditionEvaluatorOptions, DefaultConditionEvaluatorOptions>();
            services.AddScoped<IPeripheralAdapterOptions, DefaultAdapterOptions>();
            services.AddTransient<ITcpClientService, TcpClientService>();

            services.AddMemoryCache();

            // Both calls are no-ops when the configuration or its relevant setting is missing; see
            // their own guards.
            services
                .ConfigureCloudApi(configuration)
                .ConfigureCertificatePinning(configuration);

            // These three private helpers are called only from this client branch.
            services.RegisterBrokers();
            services.RegisterServices();
            services.RegisterClients();
        }

        // LoggerFactory is built by the container; nothing in this method adds logging providers
        // to it.
        services.AddSingleton<ILoggerFactory, LoggerFactory>();

        // This open generic registration lets ILoggingBroker<T> resolve to LoggingBroker<T> for
        // any T, without a separate registration per type.
        services.AddTransient(typeof(ILoggingBroker<>), typeof(LoggingBroker<>));

        // These two singletons are registered for both server and client configurations.
        services.AddSingleton<ISyncPacketService, SyncPacketService>();
        services.AddSingleton<IIOService, IOService>();

        return services;
    }

    private static IServiceCollection RegisterBrokers(this IServiceCollection services)
    {
        services.AddTransient<IDateTimeBroker, DateTimeBroker>();

        return services;
    }

    private static IServiceCollection RegisterServices(this IServiceCollection services)
    {
        services.AddTransient<ILocalizationService, LocalizationService>();
        services.AddTransient<ITranslationService, TranslationService>();
        services.AddTransient<IEventService, EventService>();
        services.AddTransient<IDeviceInfoService, DeviceInfoService>();
        services.AddTransient<IPeripheralStatisticService, PeripheralStatisticService>();

        return services;
    }

    private static IServiceCollection RegisterClients(this IServiceCollection services)
    {
        // The localization client is a singleton, so one instance lives as long as the provider,
        // while the other clients and services are created per resolve.
        services.AddSingleton<ILocalizationClient, LocalizationClient>();
        services.AddTransient<IDeviceInfoClient, DeviceInfoClient>();
        services.AddTransient<IPeripheralStatisticClient, PeripheralStatisticClient>();

        return services;
    }
}

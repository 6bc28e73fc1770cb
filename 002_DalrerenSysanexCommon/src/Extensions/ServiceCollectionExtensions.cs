/*
 * Registers the library's services with a dependency injection container. UseCommonServices is the
 * main entry: registrations common to client and server are always made, while client platforms
 * also get socket, adapter and cloud API services, HTTP client defaults, brokers, services and
 * clients. The cloud API and certificate pinning steps read the CommonConfiguration and register
 * nothing when it is null. UseCommonDatabase passes the collection to the Manager singleton, which
 * needs the built provider afterwards.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Brokers.DateTimes;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Clients.Authentications;
using Dalreren.Sysanex.Common.Clients.CloudApis;
using Dalreren.Sysanex.Common.Clients.DeviceInfos;
using Dalreren.Sysanex.Common.Clients.Localizations;
using Dalreren.Sysanex.Common.HttpClients;
using Dalreren.Sysanex.Common.Models.Configurations;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;
using Dalreren.Sysanex.Common.Services.Foundations.AccessTokens;
using Dalreren.Sysanex.Common.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos;
using Dalreren.Sysanex.Common.Services.Foundations.Events;
using Dalreren.Sysanex.Common.Services.Foundations.Localizations;
using Dalreren.Sysanex.Common.Services.IOServices;
using Dalreren.Sysanex.Common.Services.SyncPackets;
using Dalreren.Sysanex.Common.Services.TcpClientServices;
using Dalreren.Sysanex.Common.Services.Translations;
using Dalreren.Sysanex.Common.Testing;

namespace Dalreren.Sysanex.Common.Extensions;

public static class ServiceCollectionExtensions
{
  /// <summary>
  /// Returns the collection unchanged when there is no configuration or pinning is disabled.
  /// Otherwise it changes the defaults of every HttpClient made by the factory, not only the cloud
  /// API one.
  /// </summary>
  internal static IServiceCollection ConfigureCertificatePinning(
    this IServiceCollection serviceCollection,
    CommonConfiguration? configuration)
  {
    if (configuration is null || configuration.DisableCertificatePinning)
    {
      return serviceCollection;
    }

    serviceCollection.ConfigureHttpClientDefaults(builder =>
    {
      // Every default client gets a CertificatePinningHttpClientHandler as its primary handler
      // plus the standard resilience pipeline. The resilience handler is added only on this
      // branch, so it is also absent when pinning is off.
      builder.ConfigurePrimaryHttpMessageHandler(() =>
          new CertificatePinningHttpClientHandler());

      builder.AddStandardResilienceHandler();
    });

    return serviceCollection;
  }

  internal static IServiceCollection ConfigureCloudApi(
    this IServiceCollection serviceCollection,
    CommonConfiguration? configuration)
  {
    // With no configuration or an empty ApiBaseUrl, no cloud API type is registered, including the
    // broker, the token service and the authentication and API services.
    if (configuration is null)
      return serviceCollection;

    if (string.IsNullOrEmpty(configuration.ApiBaseUrl))
      return serviceCollection;

    // Copies the settings into one CloudApiConfiguration instance. Because it is registered as a
    // singleton instance, CloudApiAuthHandler and every other consumer share it, so an AccessToken
    // set on it is seen by later requests.
    CloudApiConfiguration cloudApiConfiguration = new()
    {
      ApiBaseUrl = configuration.ApiBaseUrl,
      ApiV1 = configuration.ApiV1,
      App = configuration.App,
      TranslationCutOffDate = configuration.TranslationCutOffDate,
      TranslationTag = configuration.TranslationTag,
      JsonTypeInfoResolver = configuration.JsonTypeInfoResolver
    };

    serviceCollection.AddSingleton(cloudApiConfiguration);
    // AddHttpMessageHandler below needs the handler registered in the container. Transient gives
    // each built handler pipeline its own instance.
    serviceCollection.AddTransient<CloudApiAuthHandler>();

    serviceCollection.AddHttpClient<ICloudApiBroker, CloudApiBroker>(
      (client) =>
      {
        // Runs when a client is created, so an ApiBaseUrl that is not an absolute URI throws a
        // UriFormatException there, not during registration.
        client.BaseAddress = new Uri(configuration.ApiBaseUrl);

        client.DefaultRequestHeaders.Add(
          CustomRequestHeaders.App,
          configuration.App);

        client.DefaultRequestHeaders.Add(
          CustomRequestHeaders.AppVersion,
          configuration.AppVersion);

        // Example: App "X", AppVersion "2", Platform "P", OSVersion "Q" gives "X/2 (Platform/P;
        // OS/Q)". TryParseAdd returns false and adds nothing if the text cannot be parsed, so a
        // malformed value drops the User-Agent silently.
        client.DefaultRequestHeaders.UserAgent.TryParseAdd(
          $"{configuration.App}/{configuration.AppVersion} "
        + $"(Platform/{configuration.Platform}; "
        + $"OS/{configuration.OSVersion})");
      })
      .AddHttpMessageHandler<CloudApiAuthHandler>();

    serviceCollection.AddSingleton<IAccessTokenService, AccessTokenService>();

    // The same ApiV1 flag makes CloudApiAuthHandler send the token as an api_key header instead of
    // a Bearer Authorization header. The service versions chosen here and that header style must
    // therefore match.
    if (configuration.ApiV1)
    {
      serviceCollection.AddTransient<ICloudAuthenticationService,
        CloudAuthenticationServiceV1>();
      serviceCollection.AddTransient<ICloudApiService,
        CloudApiServiceV1>();
    }
    else
    {
      serviceCollection.AddTransient<ICloudAuthenticationService,
        CloudAuthenticationService>();
      serviceCollection.AddTransient<ICloudApiService,
       CloudApiService>();
    }

    serviceCollection.AddTransient<ICloudApiClient, CloudApiClient>();
    serviceCollection.AddTransient<IAuthenticationClient, AuthenticationClient>();

    return serviceCollection;
  }

  /// <summary>
  /// Configures the Manager singleton with this collection; UseDalrerenSysanexCommon later gives it
  /// the built provider.
  /// </summary>
  public static IServiceCollection UseCommonDatabase(
    this IServiceCollection services,
    IConfigurationRoot configurationRoot,
    bool skipSeeding = false,
    Action<ManagerConfigurator>? configureManager = null)
  {
    Manager.Instance.Configure(configurationRoot, skipSeeding, services, configureManager);
    return services;
  }

  /// <summary>
  /// Registers all services in this assembly for DI
  /// Only registers ITcpClientService if not a server application
  /// </summary>
  /// <param name="services"></param>
  /// <param name="commonConfiguration"></param>
  public static IServiceCollection UseCommonServices(
    this IServiceCollection services,
    CommonConfiguration? commonConfiguration = null)
  {
    // `is not true` treats both a null configuration and IsServer false as a client, so calling
    // with no argument registers the full client set.
    if (commonConfiguration?.IsServer is not true) // Client platforms
    {
      // ConfigureCloudApi and ConfigureCertificatePinning receive the same configuration object,
      // so a null configuration skips both.
      services
        .AddScoped<ITcpSocketOptions, DefaultTcpSocketOptions>()
        .AddScoped<ISerialPortAdapterOptions, DefaultSerialPortAdapterOptions>()
        .AddScoped<IConditionEvaluatorOptions, DefaultConditionEvaluatorOptions>()
        .AddScoped<IPeripheralAdapterOptions, DefaultAdapterOptions>()
        .AddTransient<ITcpClientService, TcpClientService>()
        .AddMemoryCache()
        .ConfigureCloudApi(commonConfiguration)
        .ConfigureCertificatePinning(commonConfiguration)
        .RegisterBrokers()
        .RegisterServices()
        .RegisterClients();
    }

    // Registered for servers and clients alike. LoggingBroker is an open generic, so any
    // ILoggingBroker<T> resolves to LoggingBroker<T> for the same T.
    services
      .AddTransient(typeof(ILoggingBroker<>), typeof(LoggingBroker<>))
      .AddSingleton<ISyncPacketService, SyncPacketService>()
      .AddSingleton<IIOService, IOService>()
      .AddSingleton<ILoggerFactory, LoggerFactory>();

    return services;
  }

  private static IServiceCollection RegisterBrokers(this IServiceCollection services)
  {
    // Transient, so each consumer gets its own DateTimeBroker.
    services.AddTransient<IDateTimeBroker, DateTimeBroker>();

    return services;
  }

  private static IServiceCollection RegisterServices(this IServiceCollection services)
  {
    services.AddTransient<IDeviceInfoService, DeviceInfoService>();
    services.AddTransient<IEventService, EventService>();
    services.AddTransient<ILocalizationService, LocalizationService>();
    services.AddTransient<ITranslationService, TranslationService>();

    return services;
  }

  private static IServiceCollection RegisterClients(this IServiceCollection services)
  {
    services.AddTransient<IDeviceInfoClient, DeviceInfoClient>();
    // Unlike the transient registrations around it, a single LocalizationClient is shared for the
    // container's lifetime.
    services.AddSingleton<ILocalizationClient, LocalizationClient>();

    return services;
  }
}

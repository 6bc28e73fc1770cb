/*
 * Registers HTTP client defaults and the cloud API stack in dependency injection from a
 * CommonConfiguration. Both methods return the same collection so they can be chained;
 * UseCommonServices calls ConfigureCloudApi and then ConfigureCertificatePinning. Each method
 * registers nothing when the configuration is null or its feature is switched off, so missing
 * settings skip the feature instead of failing at startup.
 */
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Certificates.HttpClients;
using Dalreren.Sysanex.Common.Clients.Authentications;
using Dalreren.Sysanex.Common.Clients.CloudApis;
using Dalreren.Sysanex.Common.Models.Configurations;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Services.Foundations.AccessTokens;
using Dalreren.Sysanex.Common.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.Extensions;

/// <summary>
/// Extension methods for configuring common maui services
/// </summary>
public static class CommonMauiBuilderExtensions
{
    /// <summary>
    /// Configures certificate pinning for HTTP clients
    /// </summary>
    /// <param name="serviceCollection">The service collection to configure</param>
    /// <param name="configuration">The common configuration settings</param>
    /// <returns>The configured service collection</returns>
    internal static IServiceCollection ConfigureCertificatePinning(this IServiceCollection serviceCollection,
        CommonConfiguration configuration)
    {
        // With no configuration, or with the disable flag set, HttpClient defaults stay untouched
        // and clients use the framework's default handler.
        if (configuration == null || configuration.DisableCertificatePinning)
            return serviceCollection;

        // These defaults apply to every HttpClient created through IHttpClientFactory from this
        // collection, not just the cloud API clients.
        serviceCollection.ConfigureHttpClientDefaults(builder =>
        {
            // The factory lambda runs each time a primary handler is built, so every handler
            // pipeline gets its own CertificatePinningHttpClientHandler instance.
            builder.ConfigurePrimaryHttpMessageHandler(() => new CertificatePinningHttpClientHandler());

            // Adds the standard Microsoft.Extensions.Http.Resilience pipeline (retry, circuit
            // breaker and timeouts) around the pinning handler.
            builder.AddStandardResilienceHandler();
        });

        return serviceCollection;
    }

    /// <summary>
    /// Configures cloud API services and clients
    /// </summary>
    /// <param name="serviceCollection">The service collection to configure</param>
    /// <param name="configuration">The common configuration settings</param>
    /// <returns>The configured service collection</returns>
    internal static IServiceCollection ConfigureCloudApi(this IServiceCollection serviceCollection,
        CommonConfiguration configuration)
    {
        // Without a base URL, none of the cloud brokers, services or clients are registered, so
        // any type that depends on them can't be resolved.
        if (configuration == null
            || string.IsNullOrEmpty(configuration.ApiBaseUrl))
            return serviceCollection;

        // Only the cloud-related settings are copied; Platform, OSVersion, IsServer and
        // DisableCertificatePinning are not carried over.
        var cloudApiConfiguration =
            new CloudApiConfiguration
            {
                App = configuration.App,
                AppVersion = configuration.AppVersion,
                ApiBaseUrl = configuration.ApiBaseUrl,
                TranslationCutOffDate = configuration.TranslationCutOffDate,
                TranslationTag = configuration.TranslationTag,
                ApiV1 = configuration.ApiV1,
                JsonTypeInfoResolver = configuration.JsonTypeInfoResolver
            };

        // Registered as a separate snapshot object, so changes to the CommonConfiguration
        // properties after this call don't reach it.
        serviceCollection.AddSingleton(cloudApiConfiguration);

        serviceCollection.AddTransient<ICloudApiBroker, CloudApiBroker>();
        // The token service is a singleton, so all transient brokers and services resolved from
        // the root provider share one instance.
        serviceCollection.AddSingleton<IAccessTokenService, AccessTokenService>();

        // ApiV1 switches the authentication and API services together, so a V1 authentication
        // service is never paired with the newer API service.
        if (configuration.ApiV1)
        {
            serviceCollection.AddTransient<ICloudAuthenticationService, CloudAuthenticationServiceV1>();
            serviceCollection.AddTransient<ICloudApiService, CloudApiServiceV1>();
        }
        else
        {
            serviceCollection.AddTransient<ICloudAuthenticationService, CloudAuthenticationService>();
            serviceCollection.AddTransient<ICloudApiService, CloudApiService>();
        }

        serviceCollection.AddTransient<ICloudApiClient, CloudApiClient>();
        serviceCollection.AddTransient<IAuthenticationClient, AuthenticationClient>();

        return serviceCollection;
    }
}

/*
 * HTTP handler that sets a Bearer Authorization header on every outgoing request, replacing any
 * header already present. It reads the token from the app's CloudApiConfiguration service at send
 * time rather than caching it. If no platform application exists yet, the configuration is null
 * and the header is sent without a token.
 */
using System.Net.Http.Headers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.Maui.HttpHandlers;

public class AuthenticatedHttpClientHandler : HttpClientHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var cloudApiConfiguration = IPlatformApplication.Current?.Services.GetRequiredService<CloudApiConfiguration>();

        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", cloudApiConfiguration?.AccessToken);

        return await base.SendAsync(request, cancellationToken);
    }
}

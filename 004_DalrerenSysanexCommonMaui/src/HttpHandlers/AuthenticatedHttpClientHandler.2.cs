/*
 * HTTP handler that sets a Bearer Authorization header from CloudApiConfiguration.AccessToken on
 * every outgoing request before sending it on.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.Maui.HttpHandlers;

public class AuthenticatedHttpClientHandler : HttpClientHandler
{
    protected override Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        // Resolved on each send, so the token is read from the registered configuration per
        // request rather than fixed when the handler is built.
        var sysanexCloudApiSettings = IPlatformApplication.Current.Services.GetRequiredService<CloudApiConfiguration>();
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", sysanexCloudApiSettings.AccessToken);
        return base.SendAsync(request, cancellationToken);
    }
}

/*
 * Delegating handler in the cloud API HttpClient pipeline. Before each request goes out, it
 * attaches the access token from the shared CloudApiConfiguration and sets Accept-Language from
 * the current culture, then passes the request on.
 */
using System.Globalization;
using System.Net.Http.Headers;
using Dalreren.Sysanex.Common.Brokers.Localizations;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.HttpClients;

internal class CloudApiAuthHandler(
  CloudApiConfiguration cloudApiConfiguration,
  ILocalizationBroker localizationBroker) : DelegatingHandler
{
  private readonly CloudApiConfiguration cloudApiConfiguration = cloudApiConfiguration;
  private readonly ILocalizationBroker localizationBroker = localizationBroker;

  protected override Task<HttpResponseMessage> SendAsync(
    HttpRequestMessage request, CancellationToken cancellationToken)
  {

    // A null or empty token adds no auth header. Remove before Add stops an api_key header that is
    // already on the request from gaining a second value.
    if (!string.IsNullOrEmpty(this.cloudApiConfiguration.AccessToken))
    {
      if (this.cloudApiConfiguration.ApiV1)
      {
        request.Headers.Remove("api_key");
        request.Headers.Add(
          "api_key",
          this.cloudApiConfiguration.AccessToken);
      }
      else
      {
        request.Headers.Authorization =
          new AuthenticationHeaderValue(
            "Bearer",
            this.cloudApiConfiguration.AccessToken);
      }
    }

    CultureInfo cultureInfo = this.localizationBroker.GetCurrentCulture();

    // The header is replaced with only the current culture name when it is empty or when its first
    // value already equals that name (ignoring case). A request whose first language differs keeps
    // its own header.
    if (request.Headers.AcceptLanguage.Count is 0 ||
      request.Headers.AcceptLanguage.First().Value
        .Equals(cultureInfo.Name, StringComparison.OrdinalIgnoreCase))
    {
      request.Headers.AcceptLanguage.Clear();
      request.Headers.AcceptLanguage.TryParseAdd(cultureInfo.Name);
    }

    return base.SendAsync(request, cancellationToken);
  }
}

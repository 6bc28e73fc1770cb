namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    /// <summary>
    /// Sends a DELETE request to 'api/v2/Account' deleting the signed-in user's account.
    /// </summary>
    public async Task DeleteAccountAsync()
    {
        using var request = CreateRequest(HttpMethod.Delete, "api/v2/Account");
        var response = await httpClient.SendAsync(request).ConfigureAwait(false);
        await ValidateResponseAsync(response, CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// Sends the report form (a "submitReportRequestJson" part and any "attachments" parts) to
    /// 'api/v2/Support/SubmitReport'.
    /// </summary>
    public async Task SubmitReportAsync(MultipartFormDataContent multipartFormDataContent)
    {
        using var request = CreateRequest(HttpMethod.Post, "api/v2/Support/SubmitReport");
        request.Content = multipartFormDataContent;
        var response = await httpClient.SendAsync(request).ConfigureAwait(false);
        await ValidateResponseAsync(response, CancellationToken.None).ConfigureAwait(false);
    }
}

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    /// <summary>
    /// Sends a DELETE request to 'api/v2/Account' deleting the signed-in user's account.
    /// </summary>
    public async Task DeleteAccountAsync()
    {
        UpdateHeaders();
        var response = await httpClient.DeleteAsync("api/v2/Account").ConfigureAwait(false);
        await ValidateResponseAsync(response, CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// Sends the report form (a "submitReportRequestJson" part and any "attachments" parts) to
    /// 'api/v2/Support/SubmitReport'.
    /// </summary>
    public async Task SubmitReportAsync(MultipartFormDataContent multipartFormDataContent)
    {
        UpdateHeaders();
        var response = await httpClient.PostAsync("api/v2/Support/SubmitReport", multipartFormDataContent).ConfigureAwait(false);
        await ValidateResponseAsync(response, CancellationToken.None).ConfigureAwait(false);
    }
}

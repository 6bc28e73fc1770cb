using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    /// <summary>
    ///  Posts a request to the peripheral statistics endpoint.
    /// </summary>
    /// <exception cref="CloudApiException">Thrown if the statistics endpoint is not available.</exception>
    public async Task<Models.PeripheralStatistics.PeripheralStatisticResponse?> PostPeripheralStatisticRequest(PeripheralStatisticRequest peripheralStatisticRequest)
        => await PostAsync<PeripheralStatisticRequest, PeripheralStatisticResponse>(
            "api/v2/Statistics/Xaml", peripheralStatisticRequest, null, null);
}

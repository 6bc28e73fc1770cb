/*
 * Thin pass-through client that forwards both calls, with their cancellation tokens, straight to
 * the peripheral-statistic service. Unlike the other clients it adds no exception wrapping, so
 * whatever the service throws reaches the caller unchanged.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Services.Foundations.PeripheralStatistics;

namespace Dalreren.Sysanex.Common.Clients.PeripheralStatistics
{
    public class PeripheralStatisticClient : IPeripheralStatisticClient
    {
        private readonly IPeripheralStatisticService peripheralStatisticService;
        public PeripheralStatisticClient(IPeripheralStatisticService peripheralStatisticService) =>
            this.peripheralStatisticService = peripheralStatisticService;

        public Task EnsurePeripheralStatisticAreUpToDateAsync(PeripheralStatistic peripheralStatistic,
                       CancellationToken cancellationToken) =>
                       this.peripheralStatisticService.EnsurePeripheralStatisticAreUpToDateAsync(peripheralStatistic,
                           cancellationToken);

        /// <summary>
        /// The service's Task is returned as is, without awaiting, so no extra async state machine
        /// is added here.
        /// </summary>
        public Task<PeripheralStatistic> TryRetrievePeripheralStatistic(CancellationToken cancellationToken) =>
            this.peripheralStatisticService.TryRetrievePeripheralStatistic(cancellationToken);
    }
}

/*
 * Service-level counterpart of the peripheral statistic client, with the same two cancellable
 * calls: bring a statistic up to date and retrieve one.
 */
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;

namespace Dalreren.Sysanex.Common.Services.Foundations.PeripheralStatistics;

public interface IPeripheralStatisticService
{
    Task EnsurePeripheralStatisticAreUpToDateAsync(PeripheralStatistic peripheralStatistic,
        CancellationToken cancellationToken);

    Task<PeripheralStatistic> TryRetrievePeripheralStatistic(CancellationToken cancellationToken);
}

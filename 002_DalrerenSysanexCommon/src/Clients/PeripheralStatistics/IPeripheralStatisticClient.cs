/*
 * Client contract for peripheral statistics: one async call brings a given statistic up to date
 * and the other retrieves one. Both calls can be cancelled.
 */
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;

namespace Dalreren.Sysanex.Common.Clients.PeripheralStatistics;

public interface IPeripheralStatisticClient
{
    Task EnsurePeripheralStatisticAreUpToDateAsync(PeripheralStatistic peripheralStatistic,
        CancellationToken cancellationToken);

    Task<PeripheralStatistic> TryRetrievePeripheralStatistic(CancellationToken cancellationToken);
}

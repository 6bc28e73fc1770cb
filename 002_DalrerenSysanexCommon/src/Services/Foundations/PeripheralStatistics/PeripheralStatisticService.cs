/*
 * Keeps one peripheral statistic, made of a request and the cloud response to it, as a JSON file
 * in the cache directory, and calls the cloud API again only when that stored copy has gone stale.
 * The public ensure method reads the stored copy and decides whether a refresh is needed. If so,
 * it posts the caller's request, writes the response onto the caller's object and overwrites the
 * file. The public retrieve method only reads the file and never contacts the cloud. The refresh
 * interval comes from configuration, and the built-in default is used when nothing binds.
 */
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Brokers.Files;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;

namespace Dalreren.Sysanex.Common.Services.Foundations.PeripheralStatistics;

internal class PeripheralStatisticService : IPeripheralStatisticService
{
    private readonly string storagePath;
    private readonly IFileBroker fileBroker;
    private readonly ICloudApiBroker cloudApiBroker;
    private readonly PeripheralStatisticConfigurations peripheralStatisticConfigurations;

    public PeripheralStatisticService(IFileBroker fileBroker, ICloudApiBroker cloudApiBroker, IConfiguration configuration)
    {
        this.fileBroker = fileBroker;
        this.cloudApiBroker = cloudApiBroker;
        peripheralStatisticConfigurations = RetrieveConfiguration(configuration);

        // Every statistic is written to this single file, so each refresh replaces the previous
        // one whatever its request was.
        storagePath = Path.Combine(fileBroker.GetCacheDirectory(), "PeripheralStatistic.json");
    }
    
    public async Task EnsurePeripheralStatisticAreUpToDateAsync(PeripheralStatistic peripheralStatistic, CancellationToken cancellationToken)
    {
        if (await ValidateRefreshRequiredAsync(peripheralStatistic, cancellationToken).ConfigureAwait(false))
        {
            // Nothing is done when the stored copy is still usable, so no cloud call is made.
            await UpdatePeripheralStatisticAndStoreAsync(peripheralStatistic, cancellationToken).ConfigureAwait(false);
        }
    }

    public async Task<PeripheralStatistic> TryRetrievePeripheralStatistic(CancellationToken cancellationToken)
    {
        return await TryRetrieveStoredPeripheralStatisticAsync(cancellationToken).ConfigureAwait(false);
    }
    
    private async Task UpdatePeripheralStatisticAndStoreAsync(PeripheralStatistic peripheralStatistic, CancellationToken cancellationToken)
    {
        // The response is assigned on the caller's instance, so the caller sees it as well as the
        // file.
        peripheralStatistic.Response = await cloudApiBroker.PostPeripheralStatisticRequest(peripheralStatistic.Request)
            .ConfigureAwait(false);
        // Uses default serializer options, which are the same options the read path uses.
        var stringPeripheralStatistic = JsonSerializer.Serialize(peripheralStatistic);
        await fileBroker.WriteFileAsync(storagePath, stringPeripheralStatistic, cancellationToken).ConfigureAwait(false);
    }

    private async Task<bool> ValidateRefreshRequiredAsync(PeripheralStatistic peripheralStatistic, CancellationToken cancellationToken)
    {
        var storagePeripheralStatistic = await TryRetrieveStoredPeripheralStatisticAsync(cancellationToken)
            .ConfigureAwait(false);

        // A missing file short-circuits first, so the later checks never receive a null stored
        // statistic.
        return storagePeripheralStatistic == null || PeripheralStatisticRequireRefresh(storagePeripheralStatistic) ||
               PeripheralStatisticRequestsDiffer(storagePeripheralStatistic.Request, peripheralStatistic.Request);
    }

    private static bool PeripheralStatisticRequestsDiffer(
        PeripheralStatisticRequest storedPeripheralStatisticRequest,
        PeripheralStatisticRequest newPeripheralStatisticRequest)
    {
        // Language and user id are compared ignoring case. Peripheral ids are compared as sets, so
        // order and repeats are ignored: stored [a, b, a] equals new [b, a].
        return !(
            string.Equals(storedPeripheralStatisticRequest.Language, newPeripheralStatisticRequest.Language,
                StringComparison.OrdinalIgnoreCase) &&
            string.Equals(storedPeripheralStatisticRequest.UserId, newPeripheralStatisticRequest.UserId,
                StringComparison.OrdinalIgnoreCase) &&
            storedPeripheralStatisticRequest.PeripheralIds.ToHashSet().SetEquals(newPeripheralStatisticRequest
                .PeripheralIds));
    }

    private bool PeripheralStatisticRequireRefresh(PeripheralStatistic peripheralStatistic)
    {
        // Modified is compared with UtcNow without conversion. With RefreshIntervalDays 1, a
        // response modified at 08:00 becomes stale just after 08:00 the next day.
        return peripheralStatistic.Response!.Modified.AddDays(peripheralStatisticConfigurations.RefreshIntervalDays) <
               DateTime.UtcNow;
    }

    private async Task<PeripheralStatistic?> TryRetrieveStoredPeripheralStatisticAsync(
        CancellationToken cancellationToken)
    {
        // The stream returned by ReadFile is disposed once deserialization completes.
        if (!fileBroker.FileExists(storagePath))
        {
            // A missing file is reported as null, which the refresh check treats as needing a
            // fetch.
            return null;
        }

        await using var stream = fileBroker.ReadFile(storagePath);
        return await JsonSerializer.DeserializeAsync<PeripheralStatistic>(stream,
            cancellationToken: cancellationToken);
    }
    
    private static PeripheralStatisticConfigurations RetrieveConfiguration(IConfiguration configuration)
    {
        // Falls back to the default when binding the configuration yields no object.
        return configuration.Get<PeripheralStatisticConfigurations>() ?? GetDefaultPeripheralStatisticConfigurations();
    }

    /// <summary>
    /// Public and static, so the default can be read without building the service.
    /// </summary>
    public static PeripheralStatisticConfigurations GetDefaultPeripheralStatisticConfigurations()
    {
        return new PeripheralStatisticConfigurations
        {
            RefreshIntervalDays = 1
        };
    }
}

/*
 * Forwards firmware, translation, sync and agreement requests to the cloud API client and sends
 * every failure through one of two TryCatch wrappers: one for calls with no result and one for
 * calls with a result. Client exceptions are unwrapped to their inner Xeption, logged through the
 * logging broker and rethrown as a CloudApiServiceException. Requests carry fixed choices made
 * here: firmware listings ask only for release distributions, and agreement calls always use the
 * same two agreement names.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Clients.CloudApis;
using Dalreren.Sysanex.Common.Maui.Models.Clients.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Web;
using PelteMex.Models.Services.Foundations.CloudApis.Exceptions;
using Xeptions;

namespace PelteMex.Services.Foundations.CloudApis;

public class CloudApiService : ICloudApiService
{
    private readonly ILoggingBroker<CloudApiService> logger;
    private readonly ICloudApiClient cloudApiClient;

    public CloudApiService(
        ILoggingBroker<CloudApiService> logger,
        ICloudApiClient cloudApiClient)
    {
        this.logger = logger;
        this.cloudApiClient = cloudApiClient;
    }

    public Task UpdateTranslationsAsync() =>
        TryCatch(async () => await this.cloudApiClient.UpdateTranslationsAsync());

    public Task SyncDataAsync() =>
        TryCatch(async () => await this.cloudApiClient.SyncDataAsync());

    /// <summary>
    /// The pattern is passed through unchanged. The distribution type is fixed to Release, so other
    /// distribution types are never requested through this method.
    /// </summary>
    public Task<List<Firmware>> GetFirmwaresAsync(string regexPattern) =>
        TryCatch(async () => await this.cloudApiClient.GetFirmwaresAsync(new FirmwareRequest
        {
            RegexPattern = regexPattern,
            DistributionType = Firmware.FirmwareDistributionType.Release
        }));

    public Task<Firmware> GetFirmwareAsync(string firmwareId) =>
        TryCatch(async () => await this.cloudApiClient.GetFirmwareAsync(firmwareId));

    public Task<FirmwareRelease> GetFirmwareReleaseAsync(string firmwareReleaseId) =>
        TryCatch(async () =>
        {
            return await this.cloudApiClient.GetFirmwareReleaseAsync(firmwareReleaseId);
        });

    public Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralType peripheralType) =>
        TryCatch(async () =>
        {
            return await this.cloudApiClient.GetLatestFirmwareReleaseAsync(peripheralType);
        });

    /// <summary>
    /// Asks the cloud only about the two agreements named below. The same two names appear in
    /// AcceptAgreementsAsync, so adding an agreement means changing both lists.
    /// </summary>
    public Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync() =>
        TryCatch(async () =>
        {
            List<string> agreementNames = [
                "mirator_terms_of_use",
                "mirator_privacy_notice",
            ];

            return await cloudApiClient.GetUnacceptedAgreementsAsync(agreementNames);
        });

    public Task AcceptAgreementsAsync() =>
        TryCatch(async () =>
        {
            List<string> agreementNames = [
                "mirator_terms_of_use",
                "mirator_privacy_notice",
            ];

            await cloudApiClient.AcceptAgreementsAsync(agreementNames);
        });

    private delegate Task ReturningNothingFunction();
    private delegate Task<T> ReturningSomethingFunction<T>();

    /// <summary>
    /// For client and client-validation exceptions, the inner exception is what gets logged and
    /// wrapped, not the client exception itself. If that inner exception is not a Xeption, the cast
    /// gives null and CreateAndLogServiceException wraps an empty Xeption instead.
    /// </summary>
    private async Task TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try
        {
            await returningNothingFunction();
        }
        catch (CloudApiClientException cloudApiClientException)
        {
            throw CreateAndLogServiceException(cloudApiClientException.InnerException as Xeption);
        }
        catch (CloudApiClientValidationException cloudApiClientValidationException)
        {
            throw CreateAndLogServiceException(cloudApiClientValidationException.InnerException as Xeption);
        }
        catch (Exception exception)
        {
            // A Xeption is logged and wrapped. Any other exception makes the ?? throw a new
            // Xeption carrying it as inner, which leaves this method without passing through
            // CreateAndLogServiceException.
            var xeptionException = exception as Xeption ?? throw new Xeption("Unable to convert to Xeption", exception);
            throw CreateAndLogServiceException(xeptionException);
        }
    }

    /// <summary>
    /// Same exception mapping as the no-result overload, returning the awaited value when the call
    /// succeeds.
    /// </summary>
    private async Task<T> TryCatch<T>(ReturningSomethingFunction<T> returningSomethingFunction)
    {
        try
        {
            return await returningSomethingFunction();
        }
        catch (CloudApiClientException cloudApiClientException)
        {
            throw CreateAndLogServiceException(cloudApiClientException.InnerException as Xeption);
        }
        catch (CloudApiClientValidationException cloudApiClientValidationException)
        {
            throw CreateAndLogServiceException(cloudApiClientValidationException.InnerException as Xeption);
        }
        catch (Exception exception)
        {
            var xeptionException = exception as Xeption ?? throw new Xeption("Unable to convert to Xeption", exception);
            throw CreateAndLogServiceException(xeptionException);
        }
    }

    /// <summary>
    /// The argument is logged as passed, then a null or non-Xeption one is replaced by an empty
    /// Xeption inside the CloudApiServiceException.
    /// </summary>
    private CloudApiServiceException CreateAndLogServiceException(Exception exception)
    {
        this.logger.LogError(exception);

        return new CloudApiServiceException(exception as Xeption ?? new Xeption());
    }

}

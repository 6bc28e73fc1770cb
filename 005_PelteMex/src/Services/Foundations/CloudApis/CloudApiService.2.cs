/*
 * Exposes firmware lookup and agreement handling on top of a cloud API client. Every call goes
 * through one of two TryCatch wrappers: one for calls with no result and one generic wrapper for
 * calls that return a value. For the client's two exception types, the wrappers take the inner
 * exception and pass it to CreateAndLogServiceException, which logs it and wraps it in a
 * CloudApiServiceException. Both agreement methods send the same fixed pair of agreement keys, so
 * checking and accepting concern the same two entries.
 */
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Clients.CloudApis;
using PelteMex.Models.Services.Foundations.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Maui.Models.Clients.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Web;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xeptions;

namespace PelteMex.Services.Foundations.CloudApis;

public class CloudApiService : ICloudApiService
{
    private readonly ILoggingBroker<CloudApiService> logger;
    private readonly ICloudApiClient cloudApiClient;

    public CloudApiService(ILoggingBroker<CloudApiService> logger, ICloudApiClient cloudApiClient)
    {
        this.logger = logger;
        this.cloudApiClient = cloudApiClient;
    }

    /// <summary>
    /// The request always asks for the Production distribution type; only the regex pattern comes
    /// from the caller.
    /// </summary>
    public Task<List<Firmware>> GetFirmwaresAsync(string regexPattern) =>
        TryCatch(
            async () =>
            {
                var firmwareRequest = new FirmwareRequest
                {
                    RegexPattern = regexPattern,
                    DistributionType = Firmware.FirmwareDistributionType.Production
                };

                return await cloudApiClient.GetFirmwaresAsync(firmwareRequest);
            });


    public Task<Firmware> GetFirmwareAsync(string firmwareId) =>
        TryCatch(
            async () =>
            {
                return await cloudApiClient.GetFirmwareAsync(firmwareId);
            });

    /// <summary>
    /// Uses the same two agreement keys as AcceptAgreementsAsync. If one list changes, the other
    /// has to change with it to keep checking and accepting aligned.
    /// </summary>
    public Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync() =>
        TryCatch(
            async () =>
            {
                return await cloudApiClient.GetUnacceptedAgreementsAsync(new List<string>
                {
                    "mirator_terms_of_use",
                    "mirator_privacy_notice"
                });
            });

    public Task AcceptAgreementsAsync() =>
        TryCatch(
            async () =>
            {
                await cloudApiClient.AcceptAgreementsAsync(new List<string>
                {
                    "mirator_terms_of_use",
                    "mirator_privacy_notice"
                });
            });

    /// <summary>
    /// For the two client exception types, only the inner exception is passed on. If that inner
    /// exception is not an Xeption, the as cast yields null, and the service exception then wraps a
    /// new empty Xeption instead.
    /// </summary>
    private async Task TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try
        {
            await returningNothingFunction.Invoke();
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
            // Any other Xeption is logged and wrapped as is. A non-Xeption exception instead makes
            // this line throw a new Xeption around it, which leaves the method directly, without
            // logging and without a service wrapper.
            var errorException = exception as Xeption ??
                                 throw new Xeption("Unable to convert to Xeption", exception);
            throw CreateAndLogServiceException(errorException);
        }
    }

    /// <summary>
    /// Mirrors the non-generic TryCatch but returns the delegate's result; the catch rules are
    /// identical.
    /// </summary>
    private async Task<T> TryCatch<T>(ReturningSomethingFunction<T> returningSomethingFunction)
    {
        try
        {
            return await returningSomethingFunction.Invoke();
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
            var errorException = exception as Xeption ??
                                 throw new Xeption("Unable to convert to Xeption", exception);
            throw CreateAndLogServiceException(errorException);
        }
    }

    /// <summary>
    /// Logs the exception before wrapping it. The null-coalescing gives the service exception an
    /// empty Xeption when it receives null or a non-Xeption.
    /// </summary>
    private CloudApiServiceException CreateAndLogServiceException(Exception exception)
    {
        logger.LogError(exception);
        return new CloudApiServiceException(exception as Xeption ?? new Xeption());
    }

    private delegate Task ReturningNothingFunction();
    private delegate Task<T> ReturningSomethingFunction<T>();
}

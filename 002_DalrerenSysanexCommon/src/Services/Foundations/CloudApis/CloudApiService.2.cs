/*
 * Wraps a cloud API broker behind a service that validates each request before sending it and
 * turns whatever the broker throws into this layer's own exception types. Most public methods pass
 * a lambda to one of two TryCatch helpers: the lambda runs a ValidateOn… method and then awaits
 * the matching broker call. ValidateOn… methods build rule tuples with the IsInvalid overloads and
 * hand them to Validate, which throws an InvalidCloudApiException carrying every failed field.
 * TryCatch then maps that exception, connectivity failures and any other error to a validation or
 * service exception. The preset methods skip this wrapping and call the broker directly.
 */
using Dalreren.Sysanex.Common.Brokers.CloudApis;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;
using Dalreren.Sysanex.Common.Models.Web;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xeptions;

namespace Dalreren.Sysanex.Common.Services.Foundations.CloudApis;

/// <summary>
/// Holds no state apart from the broker, so one instance can serve calls that run at the same time
/// as far as this class is concerned.
/// </summary>
internal class CloudApiService : ICloudApiService
{
    /// <summary>
    /// Assigned once in the constructor and never null-checked here; a null broker would surface as
    /// a NullReferenceException, which TryCatch wraps in a CloudApiServiceException.
    /// </summary>
    private readonly ICloudApiBroker cloudApiBroker;

    public Task<UserInfoResponse> GetUserInfoAsync() =>
    TryCatch(async () =>
    {
        return await cloudApiBroker.GetUserInfoAsync();
    });

    public Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest) =>
    TryCatch(async () =>
    {
        // Runs inside the lambda, so the InvalidCloudApiException it throws is caught by the
        // non-generic TryCatch and wrapped in a CloudApiValidationException before the broker is
        // ever called.
        ValidateOnChangePassword(changePasswordRequest);

        await cloudApiBroker.ChangePasswordAsync(changePasswordRequest);
    });

    public Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest) =>
    TryCatch(async () =>
    {
        ValidateOnChangeAccountSettings(changeAccountSettingsRequest);

        await cloudApiBroker.ChangeAccountSettingsAsync(changeAccountSettingsRequest);
    });

    public Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest) =>
    TryCatch(async () =>
    {
        ValidateOnGetUnacceptedAgreements(agreementRequest);

        return await cloudApiBroker.GetUnacceptedAgreementsAsync(agreementRequest)
            .ConfigureAwait(false);
    });

    public Task AcceptAgreementsAsync(AgreementRequest agreementRequest) =>
    TryCatch(async () =>
    {
        ValidateOnAcceptAgreements(agreementRequest);

        await cloudApiBroker.AcceptAgreementsAsync(agreementRequest);
    });

    public Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>(string queryString, CancellationToken cancellationToken) =>
        TryCatch(async () =>
        {
            // No validation: the query string and token go to the broker as they are, and a
            // cancellation raises an OperationCanceledException that the generic TryCatch's last
            // clause wraps in a CloudApiServiceException.
            return await cloudApiBroker.GetPagedContentAsync<T>(queryString, cancellationToken);
        });

    public Task<ContentManagementResult<T>> GetContentAsync<T>(string queryString, CancellationToken cancellationToken) =>
        TryCatch(async () =>
        {
            return await cloudApiBroker.GetContentAsync<T>(queryString, cancellationToken)
                                            .ConfigureAwait(false);
        });

    public Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken) =>
        TryCatch(async () =>
        {
            return await cloudApiBroker.GetRawContentAsync(queryString, cancellationToken)
                                            .ConfigureAwait(false);
        });

    public CloudApiService(ICloudApiBroker cloudApiBroker)
    {
        this.cloudApiBroker = cloudApiBroker;
    }

    /// <summary>
    /// Used for lambdas that return no value. The first clause that matches wins, so validation
    /// errors, expired refresh tokens and any Xeption become CloudApiValidationException.
    /// HttpRequestExceptions whose message mentions the internet or a host become a
    /// NoInternetConnectionException, and everything else becomes a service exception.
    /// </summary>
    private async static Task TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try
        {
            await returningNothingFunction().ConfigureAwait(false);
        }
        catch (InvalidCloudApiException invalidCloudApiException)
        {
            throw new CloudApiValidationException(invalidCloudApiException);
        }
        catch (HttpRequestException exception) when
            (exception.Message.Contains("internet",
                    StringComparison.OrdinalIgnoreCase) ||
                exception.Message.Contains("host",
                    StringComparison.OrdinalIgnoreCase))
        {
            throw new CloudApiValidationException(
                new NoInternetConnectionException());
        }
        catch (RefreshTokenExpiredException refreshTokenExpiredException)
        {
            throw new CloudApiValidationException(refreshTokenExpiredException);
        }
        catch (Xeption xeptioN)
        {
            throw new CloudApiValidationException(xeptioN);
        }
        catch (Exception exception)
        {
            throw new CloudApiServiceException(
                new FailedCloudApiServiceException(exception));
        }
    }

    /// <summary>
    /// Used for lambdas that return a value; C# overload resolution picks this overload whenever
    /// the lambda returns Task&lt;T&gt;. It has no separate clauses for InvalidCloudApiException or
    /// RefreshTokenExpiredException, so those land in whichever later clause matches their type.
    /// </summary>
    private async static Task<T> TryCatch<T>(ReturningCloudApiFunction<T> returningCloudApiFunction)
    {
        try
        {
            return await returningCloudApiFunction().ConfigureAwait(false);
        }
        catch (HttpRequestException exception) when
            (exception.Message.Contains("internet",
                    StringComparison.OrdinalIgnoreCase) ||
                exception.Message.Contains("host",
                    StringComparison.OrdinalIgnoreCase))
        {
            throw new CloudApiValidationException(
                new NoInternetConnectionException());
        }
        catch (Xeption xeptioN)
        {
            throw new CloudApiValidationException(xeptioN);
        }
        catch (Exception exception)
        {
            throw new CloudApiServiceException(
                new FailedCloudApiServiceException(exception));
        }
    }

    public Task<Firmware> GetFirmwareAsync(string id) =>
        TryCatch(async () =>
        {
            ValidateOnGetById(id);

            return await cloudApiBroker.GetFirmwareAsync(id);
        });

    public Task<List<Firmware>> GetFirmwaresAsync(FirmwareRequest firmwareRequest) =>
        TryCatch(async () =>
        {
            ValidateOnGetFirmwares(firmwareRequest);

            // Only the request object itself is validated; its four properties are unpacked and
            // passed on even if they are null.
            return await cloudApiBroker.GetFirmwaresAsync(firmwareRequest.RegexPattern, firmwareRequest.Type,
                firmwareRequest.BoardType, firmwareRequest.DistributionType);
        });

    public Task<DeviceSettingMetadataMediaCollection> SearchMediaAsync(string expression, string includeField) =>
        TryCatch(async () =>
        {
            return await cloudApiBroker.SearchMediaAsync(expression, includeField)
                .ConfigureAwait(false);
        });

    public Task<Document> GetModuleAsync(string id) =>
        TryCatch(async () =>
        {
            ValidateOnGetById(id);

            return await cloudApiBroker.GetModuleAsync(id);
        });

    public Task<List<Document>> GetModulesAsync(string nameStartsWith) =>
        TryCatch(async () =>
        {
            ValidateOnGetModules(nameStartsWith);

            return await cloudApiBroker.GetModulesAsync(nameStartsWith);
        });

    /// <summary>
    /// Not wrapped in TryCatch, so broker exceptions reach the caller unchanged and no validation
    /// runs on the array.
    /// </summary>
    public async Task<Preset[]> SynchronizePresetsAsync(Preset[] presets) =>
        await cloudApiBroker.SynchronizePresetsAsync(presets).ConfigureAwait(false);

    public async Task<Preset[]> GetPresetChangesSinceAsync(DateTime since) =>
        await cloudApiBroker.GetPresetChangesSinceAsync(since).ConfigureAwait(false);

    public Task SubmitReportAsync(SubmitReportRequest submitReportRequest) =>
        TryCatch(async () =>
        {
            ValidateOnSubmitReport(submitReportRequest);

            await cloudApiBroker.SubmitReportAsync(submitReportRequest);
        });
    public Task SyncCompressedPacketAsync(byte[] compressedSyncPacket) =>
        TryCatch(async () =>
        {
            // The array goes through the object overload of IsInvalid, so only null is rejected;
            // an empty array passes.
            ValidateOnSync(compressedSyncPacket);

            await cloudApiBroker.SyncCompressedPacketAsync(compressedSyncPacket)
                .ConfigureAwait(false);
        });

    public Task<List<TranslationTerm>> GetTranslationsAsync(List<string> tags, DateTime cutoffDate) =>
        TryCatch(async () =>
        {
            ValidateOnGetTranslations(tags, cutoffDate);

            return await cloudApiBroker.GetTranslationsAsync(tags, cutoffDate)
                .ConfigureAwait(false);
        });

    private static void ValidateOnChangePassword(ChangePasswordRequest changePasswordRequest)
    {
        // The null check must run in its own Validate call: it throws first, so the second call
        // never reads properties of a null request.
        Validate(
            (Rule: IsInvalid(changePasswordRequest,
                    nameof(ChangePasswordRequest)),
                 Parameter: nameof(ChangePasswordRequest)));

        // Both rules are evaluated before anything is thrown, so if both passwords are null, both
        // appear in the exception's data. Strings use the object overload, so an empty string is
        // accepted.
        Validate(
            (Rule: IsInvalid(changePasswordRequest.OldPassword,
                    nameof(changePasswordRequest.OldPassword)),
                 Parameter: nameof(changePasswordRequest.OldPassword)),
            (Rule: IsInvalid(changePasswordRequest.NewPassword,
                    nameof(changePasswordRequest.NewPassword)),
                 Parameter: nameof(changePasswordRequest.NewPassword)));
    }

    private static void ValidateOnChangeAccountSettings(ChangeAccountSettingsRequest changeAccountSettingsRequest)
    {
        Validate(
            (Rule: IsInvalid(changeAccountSettingsRequest,
                    nameof(ChangeAccountSettingsRequest)),
                 Parameter: nameof(ChangeAccountSettingsRequest)));

        // A SettingTypes value of None fails here. Because the calls below are separate, only the
        // first failing field is reported: with Name|Country set and both fields missing, the
        // error names FirstName alone.
        Validate(
            (Rule: IsInvalid(changeAccountSettingsRequest.SettingTypes),
                 Parameter: nameof(changeAccountSettingsRequest.SettingTypes)));

        // HasFlag ties each required field to its flag; with only Country set, only CountryId is
        // checked and FirstName and CustomerId may be null.
        if (changeAccountSettingsRequest.SettingTypes
            .HasFlag(SettingTypes.Name))
        {
            Validate(
                (Rule: IsInvalid(changeAccountSettingsRequest.FirstName,
                        nameof(changeAccountSettingsRequest.FirstName)),
                     Parameter: nameof(changeAccountSettingsRequest.FirstName)));
        }

        if (changeAccountSettingsRequest.SettingTypes
            .HasFlag(SettingTypes.Country))
        {
            Validate(
                (Rule: IsInvalid(changeAccountSettingsRequest.CountryId,
                        nameof(changeAccountSettingsRequest.CountryId)),
                     Parameter: nameof(changeAccountSettingsRequest.CountryId)));
        }

        if (changeAccountSettingsRequest.SettingTypes
            .HasFlag(SettingTypes.Customer))
        {
            Validate(
                (Rule: IsInvalid(changeAccountSettingsRequest.CustomerId,
                        nameof(changeAccountSettingsRequest.CustomerId)),
                     Parameter: nameof(changeAccountSettingsRequest.CustomerId)));
        }
    }

    private static void ValidateOnGetUnacceptedAgreements(AgreementRequest agreementRequest)
    {
        Validate(
            (Rule: IsInvalid(agreementRequest,
                    nameof(AgreementRequest)),
                 Parameter: nameof(AgreementRequest)));

        // Agreements is checked with the object overload, so a null value fails but an empty
        // collection passes.
        Validate(
            (Rule: IsInvalid(agreementRequest.Agreements,
                    nameof(agreementRequest.Agreements)),
                 Parameter: nameof(agreementRequest.Agreements)));
    }

    private static void ValidateOnAcceptAgreements(AgreementRequest agreementRequest)
    {
        Validate(
            (Rule: IsInvalid(agreementRequest,
                    nameof(AgreementRequest)),
                 Parameter: nameof(AgreementRequest)));

        Validate(
            (Rule: IsInvalid(agreementRequest.Agreements,
                    nameof(agreementRequest.Agreements)),
                 Parameter: nameof(agreementRequest.Agreements)),
            (Rule: IsInvalid(agreementRequest.LanguageId,
                    nameof(agreementRequest.LanguageId)),
                 Parameter: nameof(agreementRequest.LanguageId)));
    }

    private static void ValidateOnSubmitReport(SubmitReportRequest submitReportRequest)
    {
        Validate(
            (Rule: IsInvalid(submitReportRequest,
                    nameof(SubmitReportRequest)),
                 Parameter: nameof(SubmitReportRequest)));

        // All four fields are checked together, so one exception can list any combination of them.
        Validate(
            (Rule: IsInvalid(submitReportRequest.Category,
                    nameof(submitReportRequest.Category)),
                 Parameter: nameof(submitReportRequest.Category)),
            (Rule: IsInvalid(submitReportRequest.Summary,
                    nameof(submitReportRequest.Summary)),
                 Parameter: nameof(submitReportRequest.Summary)),
            (Rule: IsInvalid(submitReportRequest.Description,
                    nameof(submitReportRequest.Description)),
                 Parameter: nameof(submitReportRequest.Description)),
            (Rule: IsInvalid(submitReportRequest.App,
                    nameof(submitReportRequest.App)),
                 Parameter: nameof(submitReportRequest.App)));
    }
    
    private static void ValidateOnSync(byte[] compressedSyncPacket)
    {
        Validate(
            (Rule: IsInvalid(compressedSyncPacket,
                    nameof(compressedSyncPacket)),
                 Parameter: nameof(compressedSyncPacket)));
    }
    
    private static void ValidateOnGetTranslations(List<string> tags, DateTime cutoffDate)
    {
        // The tags rule uses the List<string> overload (null or empty fails), and the cutoff rule
        // fails when the date equals DateTime's default, MinValue.
        Validate(
            (Rule: IsInvalid(tags, nameof(tags)),
                 Parameter: nameof(tags)),
            (Rule: IsInvalid(cutoffDate, nameof(cutoffDate)),
                 Parameter: nameof(cutoffDate)));
    }
    
    private static void ValidateOnGetById(string id)
    {
        Validate(
            (Rule: IsInvalid(id, nameof(id)),
                 Parameter: nameof(id)));
    }
    
    private static void ValidateOnGetModules(string nameStartsWith)
    {
        Validate(
            (Rule: IsInvalid(nameStartsWith, nameof(nameStartsWith)),
                 Parameter: nameof(nameStartsWith)));
    }

    private static void ValidateOnGetFirmwares(FirmwareRequest firmwareRequest)
    {
        // Only null is rejected; the request's pattern and type fields are not checked.
        Validate(
            (Rule: IsInvalid(firmwareRequest, nameof(FirmwareRequest)),
                 Parameter: nameof(FirmwareRequest)));
    }

    /// <summary>
    /// Each IsInvalid overload returns an anonymous object read through dynamic; Validate relies
    /// only on its Condition and Message members, which bind at runtime.
    /// </summary>
    private static dynamic IsInvalid(SettingTypes settingTypes) => new
    {
        Condition = settingTypes == SettingTypes.None,
        Message = "Setting type is required"
    };

    /// <summary>
    /// Also receives strings, arrays and any boxed value type, and checks only for null.
    /// </summary>
    private static dynamic IsInvalid(object @object, string parameter) => new
    {
        Condition = @object == null,
        Message = $"{parameter} is required"
    };

    private static dynamic IsInvalid(List<string> objects, string parameter) => new
    {
        Condition = objects == null || objects.Count == 0,
        Message = $"{parameter} is required"
    };

    private static dynamic IsInvalid(DateTime dateTime, string parameter) => new
    {
        Condition = dateTime == default,
        Message = $"{parameter} is required"
    };

    /// <summary>
    /// Collects a message under the parameter name for each failing rule, then throws once if any
    /// were added, so a call with three failing rules yields one exception holding three entries.
    /// </summary>
    private static void Validate(params (dynamic Rule, string Parameter)[] validations)
    {
        var invalidCloudApiException = new InvalidCloudApiException();

        foreach ((dynamic rule, string parameter) in validations)
        {
            if (rule.Condition)
            {
                // UpsertDataList, from the Xeptions library, adds the message to the exception's
                // Data under the parameter key.
                invalidCloudApiException.UpsertDataList(
                    key: parameter,
                    value: rule.Message);
            }
        }

        // Throws only when at least one entry was added; otherwise the caller continues to the
        // broker call.
        invalidCloudApiException.ThrowIfContainsErrors();
    }

    /// <summary>
    /// Named delegate types let both TryCatch overloads accept the async lambdas used throughout
    /// this class.
    /// </summary>
    private delegate Task<T> ReturningCloudApiFunction<T>();

    private delegate Task ReturningNothingFunction();
}

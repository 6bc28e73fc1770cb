/*
 * Reads the supported languages from storage and passes current-language and string-lookup calls
 * to the localization client, wrapping every failure in a LocalizationServiceException. Three
 * TryCatch overloads cover asynchronous results, synchronous results and calls with no result, and
 * all of them map exceptions the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Clients.Localizations;
using Dalreren.Sysanex.Common.Models;
using PelteMex.Brokers.Storages;
using PelteMex.Models.Services.Foundations.Localizations.Exceptions;
using Dalreren.Sysanex.Common.Models.Clients.Localizations.Exceptions;
using Xeptions;
using Microsoft.EntityFrameworkCore;

namespace PelteMex.Services.Foundations.Localizations;

public class LocalizationService : ILocalizationService
{
    private readonly IStorageBroker storageBroker;
    private readonly ILocalizationClient localizationClient;

    public LocalizationService(IStorageBroker storageBroker, ILocalizationClient localizationClient)
    {
        this.storageBroker = storageBroker;
        this.localizationClient = localizationClient;
    }

    /// <summary>
    /// Languages come back sorted by NativeName. ToListAsync runs the query through Entity
    /// Framework Core, and ConfigureAwait(false) lets the continuation run off the caller's
    /// synchronization context.
    /// </summary>
    public Task<List<Language>> GetSupportedLanguagesAsync() =>
        TryCatch<List<Language>>(async () =>
        {
            return await this.storageBroker.SelectAllLanguages()
                .OrderBy(l => l.NativeName)
                .ToListAsync()
                .ConfigureAwait(false);
        });

    public Language GetCurrentLanguage() =>
        TryCatch(() => this.localizationClient.GetCurrentLanguage());

    public void SetCurrentLanguage(Language language) =>
        TryCatch(() =>
        {
            this.localizationClient.SetCurrentLanguage(language);
        });

    public string GetLocalizedString(string stringToLocalize) =>
        TryCatch(() =>
        {
            return this.localizationClient.GetLocalizedString(stringToLocalize);
        });

    private delegate void ReturningNothingFunction();
    private delegate T ReturningSomethingFunction<T>();
    private delegate Task<T> ReturningTaskFunction<T>();

    /// <summary>
    /// A LocalizationClientException is wrapped as is. Any other exception is wrapped directly if
    /// it is a Xeption; otherwise a new Xeption holding only its message is made, so the original
    /// type and stack trace are not kept in that case.
    /// </summary>
    private static async Task<T> TryCatch<T>(ReturningTaskFunction<T> returningTaskFunction)
    {
        try
        {
            return await returningTaskFunction();
        }
        catch (LocalizationClientException localizationClientException)
        {
            throw new LocalizationServiceException(localizationClientException);
        }
        catch (Exception exception)
        {
            throw new LocalizationServiceException(exception as Xeption ?? new Xeption(exception.Message));
        }
    }

    /// <summary>
    /// Synchronous counterpart used by GetCurrentLanguage and GetLocalizedString, with identical
    /// exception mapping.
    /// </summary>
    private static T TryCatch<T>(ReturningSomethingFunction<T> returningSomethingFunction)
    {
        try
        {
            return returningSomethingFunction();
        }
        catch (LocalizationClientException localizationClientException)
        {
            throw new LocalizationServiceException(localizationClientException);
        }
        catch (Exception exception)
        {
            throw new LocalizationServiceException(exception as Xeption ?? new Xeption(exception.Message));
        }
    }

    /// <summary>
    /// Used by SetCurrentLanguage; same mapping, nothing returned.
    /// </summary>
    private static void TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try
        {
            returningNothingFunction();
        }
        catch (LocalizationClientException localizationClientException)
        {
            throw new LocalizationServiceException(localizationClientException);
        }
        catch (Exception exception)
        {
            throw new LocalizationServiceException(exception as Xeption ?? new Xeption(exception.Message));
        }
    }
}

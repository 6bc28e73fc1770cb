/*
 * Reads the supported languages from storage and forwards language selection and string lookup to
 * a localization client. Each public method passes a lambda to one of three TryCatch overloads,
 * chosen by the lambda's shape: an asynchronous result, a synchronous result, or no result. All
 * three turn a LocalizationClientException into a LocalizationServiceException directly and wrap
 * any other exception in one as well, so callers see a single exception type.
 */
using Microsoft.EntityFrameworkCore;
using PelteMex.Brokers.Storages;
using PelteMex.Models.Services.Foundations.Localizations.Exceptions;
using Dalreren.Sysanex.Common.Clients.Localizations;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Clients.Localizations.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xeptions;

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
    /// Languages come back sorted by NativeName. ConfigureAwait(false) lets the continuation after
    /// the query run off the caller's context.
    /// </summary>
    public Task<List<Language>> GetSupportedLanguagesAsync() =>
        TryCatch(async () =>
        {
            return await storageBroker.SelectAllLanguages().OrderBy(l => l.NativeName).ToListAsync().ConfigureAwait(false);
        });

    /// <summary>
    /// The lambda calls a void method, so the compiler picks the ReturningNothingFunction overload;
    /// failures are still wrapped even though nothing is returned.
    /// </summary>
    public void SetCurrentLanguage(Language language) => TryCatch(() => localizationClient.SetCurrentLanguage(language));

    /// <summary>
    /// The lambda returns a string, so the synchronous generic overload runs and the localized text
    /// is passed straight back.
    /// </summary>
    public string GetLocalizedString(string stringToLocalize) => TryCatch(() => localizationClient.GetLocalizedString(stringToLocalize));

    private delegate Task<T> ReturningTaskFunction<T>();
    private delegate T ReturningSomethingFunction<T>();
    private delegate void ReturningNothingFunction();

    private static async Task<T> TryCatch<T>(ReturningTaskFunction<T> returningTaskFunction)
    {
        try
        {
            return await returningTaskFunction.Invoke();
        }
        catch (LocalizationClientException localizationClientException)
        {
            throw new LocalizationServiceException(localizationClientException);
        }
        catch (Exception exception)
        {
            // A non-Xeption exception is rebuilt as a new Xeption holding only its message, so its
            // original type and stack trace do not reach the service exception.
            throw new LocalizationServiceException(exception as Xeption ?? new Xeption(exception.Message));
        }
    }

    private static T TryCatch<T>(ReturningSomethingFunction<T> returningSomethingFunction)
    {
        try
        {
            return returningSomethingFunction.Invoke();
        }
        catch (LocalizationClientException localizationClientException)
        {
            throw new LocalizationServiceException(localizationClientException);
        }
        catch (Exception exception)
        {
            throw new LocalizationServiceException(
                exception as Xeption ?? new Xeption(exception.Message));
        }
    }

    private static void TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try
        {
            returningNothingFunction.Invoke();
        }
        catch (LocalizationClientException localizationClientException)
        {
            throw new LocalizationServiceException(localizationClientException);
        }
        catch (Exception exception)
        {
            throw new LocalizationServiceException(
                exception as Xeption ?? new Xeption(exception.Message));
        }
    }
}

/*
 * Resolves and changes the current UI culture through a localization broker, matches it against
 * the language list from a storage broker, and translates strings. Each public method runs its
 * body inside a TryCatch overload. That overload wraps any exception, validation failures
 * included, in a LocalizationServiceException around a FailedLocalizationServiceException. Input
 * checks build an InvalidLocalizationException with one entry per failed field and throw it only
 * if it holds any.
 */
using Dalreren.Sysanex.Common.Brokers.Localizations;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Localizations.Exceptions;

namespace Dalreren.Sysanex.Common.Services.Foundations.Localizations;

internal class LocalizationService: ILocalizationService
{
    private readonly ILocalizationBroker localizationBroker;
    private readonly ISysaNexStorageBroker sysaNexStorageBroker;

    public LocalizationService(ILocalizationBroker localizationBroker, ISysaNexStorageBroker sysaNexStorageBroker)
    {
        this.localizationBroker = localizationBroker;
        this.sysaNexStorageBroker = sysaNexStorageBroker;
    }

    /// <summary>
    /// Picks a stored language in three steps: exact culture name, then the two-letter ISO code,
    /// then the en-US entry. For example, culture fr-CA with only fr-FR stored misses the first
    /// step and returns fr-FR from the second. First throws if no en-US entry exists, and that
    /// surfaces as a LocalizationServiceException.
    /// </summary>
    public Language GetCurrentLanguage() =>
    TryCatch(() =>
    {
        const string defaultLanguageId = "en-US";
        var currentCultureInfo = this.localizationBroker.GetCurrentCulture();
        var languages = sysaNexStorageBroker.SelectAllLanguages();
        var result = languages.FirstOrDefault(l => l.Id == currentCultureInfo.Name);
        if (result == null)
            result = languages.FirstOrDefault(l => l.TwoLetterISOLanguageName == currentCultureInfo.TwoLetterISOLanguageName);
        if (result == null)
            result = languages.First(l => l.Id == defaultLanguageId);
        // Brings the broker's culture in line with the chosen language, so after a fallback such
        // as fr-CA to fr-FR the current culture becomes fr-FR.
        if (result.Id != currentCultureInfo.Name)
            this.localizationBroker.SetCurrentCulture(new System.Globalization.CultureInfo(result.Id));
        return result;

    });

    public void SetCurrentLanguage(Language language) =>
    TryCatch(() =>
    {
        ValidateLanguage(language);
        // Validation runs first, so a null language or a blank Id fails before any CultureInfo is
        // built.
        var cultureInfo = new System.Globalization.CultureInfo(language.Id);
        this.localizationBroker.SetCurrentCulture(cultureInfo);
    });

    public string GetLocalizedString(string stringToLocalize) =>
    TryCatch(() =>
    {
        ValidateString(stringToLocalize);
        return this.localizationBroker.LocalizeString(stringToLocalize);
    });


    /// <summary>
    /// The three overloads differ only in the delegate's return type, and each lambda binds to the
    /// one whose signature it fits.
    /// </summary>
    private static void TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try
        {
            returningNothingFunction();
        }
        catch (Exception exc)
        {
            var failedLocalizationServiceException = new FailedLocalizationServiceException(exc);
            throw new LocalizationServiceException(failedLocalizationServiceException);
        }
    }

    private static Language TryCatch(ReturningLanguageFunction returningLanguageFunction)
    {
        try
        {
            return returningLanguageFunction();
        }
        catch (Exception exc)
        {
            var failedLocalizationServiceException = new FailedLocalizationServiceException(exc);
            throw new LocalizationServiceException(failedLocalizationServiceException);
        }
    }

    private static string TryCatch(ReturningStringFunction returningStringFunction)
    {
        try
        {
            return returningStringFunction();
        }
        catch (Exception exc)
        {

            var failedLocalizationServiceException = new FailedLocalizationServiceException(exc);
            throw new LocalizationServiceException(failedLocalizationServiceException);
        }
    }



    private static void ValidateLanguage(Language language)
    {
        ValidateLanguageIsNotNull(language);
        Validate(
            (IsInvalid(language.Id, nameof(Language.Id)), nameof(Language.Id))
            );
    }

    private static void ValidateString(string @string)
    {
        Validate((IsInvalid(@string, nameof(@string)), nameof(@string)));
    }


    private static void ValidateLanguageIsNotNull(Language language)
    {
        if (language is null)
            throw new NullLanguageException();
    }

    /// <summary>
    /// Returns an anonymous object that Validate reads through dynamic; Condition is true for null,
    /// empty or whitespace-only text.
    /// </summary>
    private static dynamic IsInvalid(string text, string paramName) => new
    {
        Condition = string.IsNullOrWhiteSpace(text),
        Message = $"{paramName} is required"
    };

    /// <summary>
    /// Collects the message of every failed check under its field name before throwing, so one call
    /// reports all failures together.
    /// </summary>
    private static void Validate(params (dynamic Condition, string Name)[] validations)
    {
        var invalidLocalizationException = new InvalidLocalizationException();
        foreach ((dynamic condition, string name) in validations)
        {
            if (condition.Condition is true)
            {
                invalidLocalizationException.UpsertDataList(key: name, value: condition.Message);
            }
        }
        invalidLocalizationException.ThrowIfContainsErrors();
    }
    private delegate string ReturningStringFunction();
    private delegate Language ReturningLanguageFunction();
    private delegate void ReturningNothingFunction();

}

/*
 * Chooses and applies the UI language. GetCurrentLanguage matches the current culture against the
 * stored languages, falling back to the two-letter code and then to en-US, and switches the
 * culture when the choice differs. SetCurrentLanguage validates a language and applies it.
 * GetLocalizedString validates a key and passes it to the broker. Validation errors and every
 * other exception come out as LocalizationServiceException through the TryCatch overloads.
 */
using Dalreren.Sysanex.Common.Brokers.Localizations;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Localizations.Exceptions;
using System;
using System.Globalization;
using System.Linq;

namespace Dalreren.Sysanex.Common.Services.Foundations.Localizations
{
    internal class LocalizationService : ILocalizationService
    {
        private readonly ILocalizationBroker localizationBroker;
        private readonly ISysaNexStorageBroker sysaNexStorageBroker;

        public LocalizationService(ILocalizationBroker localizationBroker, ISysaNexStorageBroker sysaNexStorageBroker)
        {
            this.localizationBroker = localizationBroker;
            this.sysaNexStorageBroker = sysaNexStorageBroker;
        }

        public Language GetCurrentLanguage() => TryCatch(() =>
        {
            string defaultLanguageId = "en-US";
            CultureInfo currentCultureInfo = this.localizationBroker.GetCurrentCulture();

            var languages = sysaNexStorageBroker.SelectAllLanguages();

            // This is an exact match on the culture name: culture "fr-CA" matches only a stored
            // language whose Id is "fr-CA".
            var language = languages.FirstOrDefault(l => l.Id == currentCultureInfo.Name);

            if (language is null)
            {
                // For example, with culture fr-CA and only fr-FR stored, the exact match fails,
                // and the two-letter code "fr" then picks fr-FR.
                language = languages.FirstOrDefault(l => l.TwoLetterISOLanguageName == currentCultureInfo.TwoLetterISOLanguageName);
            }

            if (language is null)
            {
                // This uses First, not FirstOrDefault, so if no stored language has Id en-US it
                // throws InvalidOperationException, which TryCatch wraps. The default row must
                // exist.
                language = languages.First(l => l.Id == defaultLanguageId);
            }

            // In the fr-CA example, the chosen fr-FR differs from the culture name, so the culture
            // is switched to fr-FR. Later calls then match exactly on the first query.
            if (language.Id != currentCultureInfo.Name)
            {
                this.localizationBroker.SetCurrentCulture(new CultureInfo(language.Id));
            }

            return language;
        });

        public void SetCurrentLanguage(Language language) => TryCatch(() =>
        {
            ValidateLanguage(language);
            // Validation only rejects a blank Id. An Id that is not a known culture name makes
            // this constructor throw CultureNotFoundException, which TryCatch wraps.
            var cultureInfo = new CultureInfo(language.Id);
            this.localizationBroker.SetCurrentCulture(cultureInfo);
        });

        public string GetLocalizedString(string stringToLocalize) => TryCatch(() =>
        {
            ValidateString(stringToLocalize);
            return this.localizationBroker.LocalizeString(stringToLocalize);
        });

        /// <summary>
        /// The three overloads differ only in their delegate's return type, and the lambda body
        /// decides which one is used. Validation exceptions thrown inside are caught here too, so
        /// they reach callers nested inside FailedLocalizationServiceException.
        /// </summary>
        private static void TryCatch(ReturningNothingFunction returningNothingFunction)
        {
            try
            {
                returningNothingFunction.Invoke();
            }
            catch (Exception exception)
            {
                throw new LocalizationServiceException(new FailedLocalizationServiceException(exception));
            }
        }

        private static Language TryCatch(ReturningLanguageFunction returnLanguageFunction)
        {
            try
            {
                return returnLanguageFunction.Invoke();
            }
            catch (Exception exception)
            {
                throw new LocalizationServiceException(new FailedLocalizationServiceException(exception));
            }
        }

        private static string TryCatch(ReturningStringFunction returnStringFunction)
        {
            try
            {
                return returnStringFunction.Invoke();
            }
            catch (Exception exception)
            {
                throw new LocalizationServiceException(new FailedLocalizationServiceException(exception));
            }
        }

        private delegate Language ReturningLanguageFunction();

        private delegate void ReturningNothingFunction();

        private delegate string ReturningStringFunction();

        private static void ValidateLanguage(Language language)
        {
            ValidateLanguageIsNotNull(language);

            Validate(
                (Rule: IsInvalid(language.Id, nameof(Language.Id)), Parameter: nameof(Language.Id)));
        }

        private static void ValidateString(string @string)
        {
            Validate((Rule: IsInvalid(@string, "string"), Parameter: "string"));
        }

        private static void ValidateLanguageIsNotNull(Language language)
        {
            // The null check runs before the rule check, because reading language.Id on null would
            // throw NullReferenceException instead of this typed exception.
            if (language is null)
                throw new NullLanguageException();
        }

        /// <summary>
        /// This returns an anonymous object that is read back through dynamic. Condition is true
        /// for null, empty or whitespace text; for example, "Id" gives the message "Id is
        /// required".
        /// </summary>
        private static dynamic IsInvalid(string text, string paramName) => new
        {
            Condition = string.IsNullOrWhiteSpace(text),
            Message = $"{paramName} is required"
        };

        /// <summary>
        /// Every failing rule is added under its parameter name, and ThrowIfContainsErrors is
        /// called once after the loop, so all failures are gathered into one exception.
        /// </summary>
        private static void Validate(params (dynamic Rule, string Parameter)[] validations)
        {
            var invalidLocalizationException = new InvalidLocalizationException();

            foreach ((dynamic Rule, string Parameter) validation in validations)
            {
                if (validation.Rule.Condition)
                {
                    invalidLocalizationException.UpsertDataList(key: validation.Parameter, value: validation.Rule.Message);
                }
            }

            invalidLocalizationException.ThrowIfContainsErrors();
        }
    }
}

/*
 * Wraps the localization service and publishes the current language id to subscribers. A
 * BehaviorSubject seeded in the constructor with the service's current language id gives each new
 * subscriber the latest id at once. SetCurrentLanguage updates the service first and pushes the
 * new id only if that call returns, so a rejected language is never announced. The language
 * methods run through a TryCatch overload that wraps any exception in a
 * LocalizationClientException.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Clients.Localizations.Exceptions;
using Dalreren.Sysanex.Common.Services.Foundations.Localizations;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Xeptions;

namespace Dalreren.Sysanex.Common.Clients.Localizations
{
    internal class LocalizationClient : ILocalizationClient
    {
        private readonly ILocalizationService localizationService;
        private readonly BehaviorSubject<string> subject;

        public LocalizationClient(ILocalizationService localizationService)
        {
            this.localizationService = localizationService;
            // This call is not inside TryCatch, so a failure while constructing escapes as the
            // service's own exception.
            subject = new BehaviorSubject<string>(this.localizationService.GetCurrentLanguage().Id);
        }
        /// <summary>
        /// AsObservable hides the subject, so callers can subscribe but cannot push ids into it.
        /// </summary>
        public IObservable<string> GetObservable() => subject.AsObservable();

        public Language GetCurrentLanguage() => TryCatch(() => localizationService.GetCurrentLanguage());

        public void SetCurrentLanguage(Language language) => TryCatch(() =>
        {
            localizationService.SetCurrentLanguage(language);
            subject.OnNext(language.Id);
        });

        public string GetLocalizedString(string stringToLocalize) => TryCatch(() =>
            localizationService.GetLocalizedString(stringToLocalize));

        /// <summary>
        /// Overload for calls with no result; the generic one below handles calls that return a
        /// value, and both rewrap failures the same way.
        /// </summary>
        private static void TryCatch(VoidFunction voidFunction)
        {
            try
            {
                voidFunction();
            }
            catch (Exception exception)
            {
                // Any other exception is wrapped in an Xeption, so the wrapper keeps the cause.
                throw new LocalizationClientException(new Xeption(exception.Message, exception));
            }
        }

        private static T TryCatch<T>(ReturningLocalizationFunction<T> returningLanguageFunction)
        {
            try
            {
                return returningLanguageFunction();
            }
            catch (Exception exception)
            {
                throw new LocalizationClientException(new Xeption(exception.Message, exception));
            }
        }

        private delegate void VoidFunction();
        private delegate T ReturningLocalizationFunction<T>();
    }
}

/*
 * Wraps the localization service and adds a change stream of language ids. Reads and writes go
 * straight to the service through TryCatch, so failures surface as LocalizationClientException.
 * The subject holds the last language id set through this client and pushes each new one to
 * subscribers. Languages changed on the service directly are not seen by the stream.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Clients.Localizations.Exceptions;
using Dalreren.Sysanex.Common.Services.Foundations.Localizations;

namespace Dalreren.Sysanex.Common.Clients.Localizations
{
    internal class LocalizationClient : ILocalizationClient
    {
        private readonly ILocalizationService localizationService;
        private readonly BehaviorSubject<string> subject;

        private delegate T ReturningLocalizationFunction<T>();
        private delegate void VoidFunction();


        public LocalizationClient(ILocalizationService localizationService)
        {
            this.localizationService = localizationService;
            // A BehaviorSubject is seeded here so a new subscriber receives the current id at
            // once. This call runs outside TryCatch, so a failure in the constructor propagates
            // unwrapped.
            subject = new BehaviorSubject<string>(this.localizationService.GetCurrentLanguage().Id);
        }

        public IObservable<string> GetObservable()
        {
            // AsObservable hides the subject, so callers can subscribe but cannot push ids
            // themselves.
            return subject.AsObservable();
        }
        
        public Language GetCurrentLanguage()
        {
            return TryCatch(localizationService.GetCurrentLanguage);
        }

        public void SetCurrentLanguage(Language language)
        {
            TryCatch(() =>
            {
                this.localizationService.SetCurrentLanguage(language);                
                // Runs only after the service accepted the language, so observers never see an id
                // the service rejected. An exception thrown by a subscriber is also wrapped by
                // TryCatch.
                subject.OnNext(language.Id);
            });
        }

        public string GetLocalizedString(string stringToLocalize)
        {
            return TryCatch(() => this.localizationService.GetLocalizedString(stringToLocalize));
        }

        private static void TryCatch(VoidFunction voidFunction)
        {
            try
            {
                voidFunction();
            }
            catch (Exception exception)
            {
                // Any other failure is wrapped in an Xeption, so the cause is kept.
                throw new LocalizationClientException(new Xeptions.Xeption(exception.Message, exception));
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
                throw new LocalizationClientException(new Xeptions.Xeption(exception.Message, exception));
            }
        }
    }
}

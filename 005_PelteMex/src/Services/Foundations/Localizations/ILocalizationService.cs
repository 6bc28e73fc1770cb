/*
 * Declares language selection and string lookup: the supported languages load asynchronously,
 * while the current language and localized strings are handled synchronously.
 */
using Dalreren.Sysanex.Common.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelteMex.Services.Foundations.Localizations
{
    public interface ILocalizationService
    {
        Task<List<Language>> GetSupportedLanguagesAsync();
        Language GetCurrentLanguage();
        void SetCurrentLanguage(Language language);
        string GetLocalizedString(string stringToLocalize);
    }
}

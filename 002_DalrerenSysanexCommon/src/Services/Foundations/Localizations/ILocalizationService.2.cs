/*
 * Internal localization contract: set and read the current language, and localize a given string.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.Foundations.Localizations;

internal interface ILocalizationService
{
    void SetCurrentLanguage(Language language);

    Language GetCurrentLanguage();

    string GetLocalizedString(string stringToLocalize);
}

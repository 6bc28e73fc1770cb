/*
 * Internal language and localization contract. Unlike ILocalizationClient, it offers no observable
 * stream.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Services.Foundations.Localizations;

internal interface ILocalizationService
{
    void SetCurrentLanguage(Language language);

    Language GetCurrentLanguage();

    string GetLocalizedString(string stringToLocalize);
}

/*
 * Declares getting and setting the current Language, localizing a string, and an IObservable of
 * strings that callers can subscribe to.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Clients.Localizations;

public interface ILocalizationClient
{
    Language GetCurrentLanguage();

    void SetCurrentLanguage(Language language);

    string GetLocalizedString(string stringToLocalize);

    IObservable<string> GetObservable();
}

/*
 * Localizes using the Language model rather than CultureInfo, and exposes an IObservable<string>
 * through GetObservable.
 */
using System;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Clients.Localizations;
public interface ILocalizationClient
{
    Language GetCurrentLanguage();
    void SetCurrentLanguage(Language language);
    string GetLocalizedString(string stringToLocalize);
    IObservable<string> GetObservable();
}

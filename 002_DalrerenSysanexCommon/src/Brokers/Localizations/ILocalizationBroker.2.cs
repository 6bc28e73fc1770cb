/*
 * Reads and sets the current CultureInfo, and maps a string to its localized text.
 */
using System.Globalization;

namespace Dalreren.Sysanex.Common.Brokers.Localizations;
public interface ILocalizationBroker
{
    CultureInfo GetCurrentCulture();
    void SetCurrentCulture(CultureInfo cultureInfo);
    string LocalizeString(string stringToLocalize);
}

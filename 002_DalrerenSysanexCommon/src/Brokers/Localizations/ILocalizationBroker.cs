/*
 * Gets and sets the current CultureInfo and localizes single strings.
 */
using System.Globalization;

namespace Dalreren.Sysanex.Common.Brokers.Localizations;

public interface ILocalizationBroker
{
    CultureInfo GetCurrentCulture();
    void SetCurrentCulture(CultureInfo cultureInfo);
    string LocalizeString(string stringToLocalize);
}

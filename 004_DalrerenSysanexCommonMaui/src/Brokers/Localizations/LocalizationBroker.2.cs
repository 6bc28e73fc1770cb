/*
 * Exposes the injected localization resource manager's culture and string lookup through
 * ILocalizationBroker.
 */
using LocalizationResourceManager.Maui;
using Dalreren.Sysanex.Common.Brokers.Localizations;
using System.Globalization;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Localizations
{
    internal class LocalizationBroker : ILocalizationBroker
    {
        private ILocalizationResourceManager localizationResourceManager;

        public LocalizationBroker(ILocalizationResourceManager localizationResourceManager) =>
            this.localizationResourceManager = localizationResourceManager;

        public CultureInfo GetCurrentCulture() =>
            this.localizationResourceManager.CurrentCulture;

        /// <summary>
        /// Changes the culture on the injected manager, so later LocalizeString calls resolve
        /// against the new culture.
        /// </summary>
        public void SetCurrentCulture(CultureInfo cultureInfo) =>
            this.localizationResourceManager.CurrentCulture = cultureInfo;

        /// <summary>
        /// Looks up the argument as a resource key through the manager's indexer.
        /// </summary>
        public string LocalizeString(string stringToLocalize) =>
            this.localizationResourceManager[stringToLocalize];
    }
}

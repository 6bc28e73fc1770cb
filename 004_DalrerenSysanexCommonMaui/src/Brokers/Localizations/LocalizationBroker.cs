/*
 * Exposes a localization broker globally through Localizer and implements that broker over
 * LocalizationResourceManager.Maui. Constructing a LocalizationBroker registers it with Localizer,
 * so later reads of Current return that instance. Before that happens, Current resolves a broker
 * from Manager.Instance and caches it.
 */
using System;
using System.Globalization;
using LocalizationResourceManager.Maui;
using Dalreren.Sysanex.Common.Brokers.Localizations;

namespace Dalreren.Sysanex.Common.Maui.Brokers.Localizations;

public static class Localizer
{
    static ILocalizationBroker current;

    public static ILocalizationBroker Current
    {
        get
        {
            // The ??= caches the first non-null result. If resolution yields null, the exception
            // is thrown, nothing is stored, and the next read tries again.
            return current ??= Manager.Instance.GetRequiredService<ILocalizationBroker>() ?? throw new InvalidOperationException("Localizer has not been initialized.");
        }
    }

    internal static void Initialize(ILocalizationBroker localizationBroker)
    {
        current = localizationBroker;
    }
}

internal class LocalizationBroker : ILocalizationBroker
{
    private readonly ILocalizationResourceManager localizationResourceManager;

    public LocalizationBroker(ILocalizationResourceManager localizationResourceManager)
    {
        this.localizationResourceManager = localizationResourceManager;
        // Registering here means any broker built by the container replaces whatever Localizer
        // held before.
        Localizer.Initialize(this);
    }

    public CultureInfo GetCurrentCulture()
    {
        return this.localizationResourceManager.CurrentCulture;
    }

    public void SetCurrentCulture(CultureInfo cultureInfo)
    {
        this.localizationResourceManager.CurrentCulture = cultureInfo;
    }

    public string LocalizeString(string stringToLocalize)
    {
        // The text is used as the resource key and resolved in the manager's CurrentCulture.
        return this.localizationResourceManager[stringToLocalize];
    }
}

/*
 * Keeps one DateTime, a translation cut-off date, in MAUI's default preferences store under a
 * fixed key; both public methods go through private generic helpers that read or write that store
 * with a null shared name.
 */
using Microsoft.Maui.Storage;
using Dalreren.Sysanex.Common.Brokers.Storages;

namespace Dalreren.Sysanex.Common.Brokers.LocalStorages;

internal class MauiLocalStorageBroker : ILocalStorageBroker
{
    private readonly IPreferences preferences;
    private const string TranslationCutOffKey = "TRANSLATIONCUTOFFDATE";

    public MauiLocalStorageBroker() =>
        preferences = Microsoft.Maui.Storage.Preferences.Default;

    private void StoreValueByKey<T>(string key, T value) =>
        preferences.Set<T>(key, value, null);

    /// <summary>
    /// Passes default as the fallback, so an absent key yields default(T).
    /// </summary>
    private T? RetrieveValueByKey<T>(string key) =>
        preferences.Get<T>(key, default, null);

    public DateTime RetrieveTranslationCutOffDate()
    {
        // Read back as the DateTime it is stored as; a missing key leaves DateTime.MinValue.
        return RetrieveValueByKey<DateTime>(TranslationCutOffKey);
    }

    public void StoreTranslationCutOffDate(DateTime translationCutOffDate) =>
        StoreValueByKey(TranslationCutOffKey, translationCutOffDate);
}

using Microsoft.Maui.Storage;
using Dalreren.Sysanex.Common.Brokers.Storages;

namespace Dalreren.Sysanex.Common.Brokers.LocalStorages;

internal class MauiLocalStorageBroker : ILocalStorageBroker
{
    private readonly IPreferences preferences;
    /// <summary>
    /// Store and retrieve share this key; renaming it loses any date already saved.
    /// </summary>
    private const string TranslationCutOffKey = "TRANSLATIONCUTOFFDATE";

    public MauiLocalStorageBroker() =>
        preferences = Microsoft.Maui.Storage.Preferences.Default;

    private void StoreValueByKey<T>(string key, T value) =>
        preferences.Set<T>(key, value, null);

    private T? RetrieveValueByKey<T>(string key) =>
        preferences.Get<T>(key, default, null);

    public DateTime RetrieveTranslationCutOffDate()
    {
        // A missing key or unparseable text leaves DateTime.MinValue.
        DateTime.TryParse(RetrieveValueByKey<string>(TranslationCutOffKey), out DateTime cutOffDate);

        return cutOffDate;
    }

    public void StoreTranslationCutOffDate(DateTime translationCutOffDate) =>
        StoreValueByKey(TranslationCutOffKey, translationCutOffDate);
}

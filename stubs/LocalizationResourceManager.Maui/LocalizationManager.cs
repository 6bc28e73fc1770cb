// Stand-in for LocalizationResourceManager.Maui: ILocalizationResourceManager, its implementation and the builder extension.
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;

namespace LocalizationResourceManager.Maui;

public interface ILocalizationResourceManager : INotifyPropertyChanged
{
    /// <summary>Setting it changes the app's culture and refreshes every text bound through Translate/TranslateBinding.</summary>
    CultureInfo CurrentCulture { get; set; }

    /// <summary>The text for a key in CurrentCulture, from the first resource manager that has it.</summary>
    string this[string text] { get; }
}

public interface ILocalizationSettings
{
    ILocalizationSettings AddResource(ResourceManager resource);

    /// <summary>When true, the chosen culture is kept in Preferences and restored at the next start.</summary>
    ILocalizationSettings RestoreLatestCulture(bool restore);
}

public sealed class LocalizationManager : ILocalizationResourceManager, ILocalizationSettings
{
    const string CulturePreferenceKey = "LocalizationResourceManager.CurrentCulture";

    readonly List<ResourceManager> resources = new();
    bool restoreLatestCulture;
    bool restored;
    CultureInfo currentCulture = CultureInfo.CurrentUICulture;

    /// <summary>The manager UseLocalizationResourceManager made; the markup extensions bind to it.</summary>
    public static LocalizationManager? Current { get; internal set; }

    public event PropertyChangedEventHandler? PropertyChanged;

    public ILocalizationSettings AddResource(ResourceManager resource)
    {
        resources.Add(resource);
        return this;
    }

    public ILocalizationSettings RestoreLatestCulture(bool restore)
    {
        restoreLatestCulture = restore;
        return this;
    }

    public CultureInfo CurrentCulture
    {
        get
        {
            RestoreOnce();
            return currentCulture;
        }
        set
        {
            restored = true;
            Apply(value);
            if (restoreLatestCulture)
                Preferences.Default.Set(CulturePreferenceKey, value.Name);
            // A null name refreshes every binding on this object, the indexer ones included.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }

    public string this[string text]
    {
        get
        {
            var culture = CurrentCulture;
            return resources.Select(resource => resource.GetString(text, culture)).FirstOrDefault(value => value is not null) ?? text;
        }
    }

    /// <summary>Preferences are the platform's, so the saved culture is read at first use, not while the app is being built.</summary>
    void RestoreOnce()
    {
        if (restored)
            return;
        restored = true;
        if (restoreLatestCulture && Preferences.Default.Get(CulturePreferenceKey, (string?)null) is { Length: > 0 } name)
            Apply(new CultureInfo(name));
    }

    void Apply(CultureInfo culture)
    {
        currentCulture = culture;
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
    }
}

public static class MauiAppBuilderExtensions
{
    public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, Action<ILocalizationSettings> configure)
    {
        var manager = new LocalizationManager();
        configure(manager);
        LocalizationManager.Current = manager;
        builder.Services.AddSingleton<ILocalizationResourceManager>(manager);
        return builder;
    }
}

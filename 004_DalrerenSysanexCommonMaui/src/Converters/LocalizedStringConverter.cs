/*
 * Community Toolkit string converter that passes the bound value's text through an
 * ILocalizationBroker taken from the running app's services, and hands values back unchanged in
 * the reverse direction.
 */
using System.Globalization;
using CommunityToolkit.Maui.Converters;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.Localizations;

namespace Dalreren.Sysanex.Common.Maui.Converters;

public class LocalizedStringConverter : ICommunityToolkitValueConverter
{
    /// <summary>
    /// Resolved once per converter instance and stays null when IPlatformApplication.Current is
    /// null at construction.
    /// </summary>
    private readonly ILocalizationBroker? localizationBroker;

    public object DefaultConvertReturnValue { get; } = "";
    public object DefaultConvertBackReturnValue { get; } = "";
    public Type FromType { get; } = typeof(string);
    public Type ToType { get; } = typeof(string);

    public LocalizedStringConverter()
    {
        // GetRequiredService throws if an application exists but has no ILocalizationBroker
        // registered.
        localizationBroker = IPlatformApplication.Current?.Services.GetRequiredService<ILocalizationBroker>();
    }

    public object Convert(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        if (value == null)
        {
            return string.Empty;
        }

        // Without a broker the result is null, hidden by the ! operator; a value whose ToString
        // returns null is localized as an empty key.
        return localizationBroker?.LocalizeString(value.ToString() ?? "")!;
    }

    public object ConvertBack(object? value, Type? targetType, object? parameter, CultureInfo? culture)
    {
        return value!;
    }
}

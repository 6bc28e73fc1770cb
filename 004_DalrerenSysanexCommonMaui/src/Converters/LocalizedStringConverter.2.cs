/*
 * Binding converter that turns any value into a localized string through the ILocalizationBroker
 * from the app's services, and passes values back unchanged.
 */
using System;
using System.Globalization;
using CommunityToolkit.Maui.Converters;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Dalreren.Sysanex.Common.Brokers.Localizations;

namespace Dalreren.Sysanex.Common.Maui.Converters;

public class LocalizedStringConverter : ICommunityToolkitValueConverter
{
    private readonly  ILocalizationBroker localizationBroker;

    public LocalizedStringConverter()
    {
        // Resolved when the converter is created, so ILocalizationBroker must already be
        // registered; ConfigureLocalization registers it only when a default resource manager is
        // configured.
        localizationBroker = IPlatformApplication.Current.Services.GetRequiredService<ILocalizationBroker>();
    }

    public object DefaultConvertReturnValue { get; } = "";

    public object DefaultConvertBackReturnValue { get; } = "";

    public Type FromType { get; } = typeof(string);

    public Type ToType { get; } = typeof(string);

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            // A null value returns an empty string without calling the broker.
            return string.Empty;
        }

        // Non-string values are localized through their ToString text.
        string _sourceString = value.ToString();

        return this.localizationBroker.LocalizeString(_sourceString);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}

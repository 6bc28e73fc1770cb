// Stand-in for LocalizationResourceManager.Maui's XAML markup extensions Translate and TranslateBinding.
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LocalizationResourceManager.Maui;

/// <summary>{Translate key}: a binding to the text of the key that follows CurrentCulture.</summary>
[ContentProperty(nameof(Text))]
[AcceptEmptyServiceProvider]
public class TranslateExtension : IMarkupExtension<BindingBase>
{
    public string Text { get; set; } = string.Empty;

    /// <summary>Bound to CurrentCulture, so the text is looked up again whenever the culture changes.</summary>
    public BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        var manager = Manager;
        return new Binding(nameof(LocalizationManager.CurrentCulture), BindingMode.OneWay, new KeyConverter(manager, Text), source: manager);
    }

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

    internal static LocalizationManager Manager =>
        LocalizationManager.Current ?? throw new InvalidOperationException("UseLocalizationResourceManager has not been called.");

    sealed class KeyConverter(LocalizationManager manager, string key) : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => manager[key];

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            throw new NotSupportedException("Translate binds one way only.");
    }
}

/// <summary>
/// {TranslateBinding Path=...}: binds Path (through Converter), translates the value when TranslateValue is set, and puts
/// it into the translated TranslateFormat text when one is given; the result follows CurrentCulture.
/// </summary>
[AcceptEmptyServiceProvider]
public class TranslateBindingExtension : IMarkupExtension<BindingBase>
{
    public string Path { get; set; } = ".";
    public BindingMode Mode { get; set; } = BindingMode.OneWay;
    public IValueConverter? Converter { get; set; }
    public object? ConverterParameter { get; set; }
    public string? TranslateFormat { get; set; }
    public bool TranslateValue { get; set; }

    public BindingBase ProvideValue(IServiceProvider serviceProvider)
    {
        var manager = TranslateExtension.Manager;
        return new MultiBinding
        {
            Bindings =
            {
                new Binding(Path, Mode, Converter, ConverterParameter),
                new Binding(nameof(LocalizationManager.CurrentCulture), source: manager)
            },
            Mode = BindingMode.OneWay,
            Converter = new TranslateConverter(manager, TranslateValue, TranslateFormat)
        };
    }

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);

    sealed class TranslateConverter(LocalizationManager manager, bool translateValue, string? translateFormat) : IMultiValueConverter
    {
        public object? Convert(object?[] values, Type targetType, object? parameter, CultureInfo culture)
        {
            var value = values[0] == BindableProperty.UnsetValue ? null : values[0];
            if (translateValue && value is not null)
                value = manager[value.ToString()!];
            return translateFormat is null ? value?.ToString() : string.Format(manager.CurrentCulture, manager[translateFormat], value);
        }

        public object?[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture) =>
            throw new NotSupportedException("TranslateBinding binds one way only.");
    }
}

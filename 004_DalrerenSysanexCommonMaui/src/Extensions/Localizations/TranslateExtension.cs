/*
 * XAML markup extension that reuses LocalizationResourceManager's translate extension unchanged
 * and is marked to accept an empty service provider.
 */
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Xaml;


namespace Dalreren.Sysanex.Common.Maui.Extensions.Localizations;

/// <inheritdoc />
[AcceptEmptyServiceProvider]
public class TranslateExtension : global::LocalizationResourceManager.Maui.TranslateExtension
{
    public TranslateExtension() : base()
    {

    }
}

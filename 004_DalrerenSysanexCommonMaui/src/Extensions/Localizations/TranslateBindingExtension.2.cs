/*
 * Makes the localization library's translate-binding markup extension usable from this library's
 * XAML namespace.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Dalreren.Sysanex.Common.Maui.Extensions.Localizations;

[AcceptEmptyServiceProvider]
public class TranslateBindingExtension : LocalizationResourceManager.Maui.TranslateBindingExtension
{
}

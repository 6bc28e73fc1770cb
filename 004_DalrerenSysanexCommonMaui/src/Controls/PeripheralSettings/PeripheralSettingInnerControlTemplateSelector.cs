/*
 * Chooses the template for a segment control's selector from the item's own type, not from a
 * wrapping setting item, mapping multiple-choice, radio and range controls to their templates.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Selects the inner selector template for value-card segment settings.
/// </summary>
public sealed class PeripheralSettingInnerControlTemplateSelector : DataTemplateSelector
{
  public DataTemplate? MultipleChoiceTemplate { get; set; }

  public DataTemplate? RadioTemplate { get; set; }

  public DataTemplate? RangeTemplate { get; set; }

  /// <summary>
  /// Any other item, null included, gives null; the three types are separate sealed classes, so the
  /// order of cases does not change the result.
  /// </summary>
  protected override DataTemplate? OnSelectTemplate(object item, BindableObject container) => item switch
  {
    PeripheralSettingMultipleChoiceControlViewModel => MultipleChoiceTemplate,
    PeripheralSettingRadioControlViewModel => RadioTemplate,
    PeripheralSettingRangeControlViewModel => RangeTemplate,
    _ => null
  };
}

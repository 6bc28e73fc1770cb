/*
 * Chooses the outer template for a setting item from the type of its Control: toggles get
 * ToggleTemplate, while multiple-choice, radio and range controls share SegmentTemplate.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Selects the outer template for one setting control.
/// </summary>
public sealed class PeripheralSettingControlTemplateSelector : DataTemplateSelector
{
  public DataTemplate? ToggleTemplate { get; set; }

  public DataTemplate? SegmentTemplate { get; set; }

  /// <summary>
  /// Items that are not IPeripheralSettingItem, a null Control and any other control type all give
  /// null.
  /// </summary>
  protected override DataTemplate? OnSelectTemplate(object item, BindableObject container) => (item as IPeripheralSettingItem)?.Control switch
  {
    PeripheralSettingToggleControlViewModel => ToggleTemplate,
    PeripheralSettingMultipleChoiceControlViewModel or PeripheralSettingRadioControlViewModel or PeripheralSettingRangeControlViewModel => SegmentTemplate,
    _ => null
  };
}

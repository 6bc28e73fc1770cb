namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Represents a localized protocol value label without interaction.
/// </summary>
public sealed class PeripheralSettingReadOnlyValueControlViewModel
  : PeripheralSettingControlViewModel
{
  /// <summary>
  /// The label is fixed at construction, so DisplayValue never changes and raises no notification.
  /// </summary>
  public PeripheralSettingReadOnlyValueControlViewModel(string value) => Value = value;

  public string Value { get; }

  public override string? DisplayValue => Value;
}

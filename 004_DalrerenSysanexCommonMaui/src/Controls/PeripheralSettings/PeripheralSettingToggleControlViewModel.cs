using Dalreren.Sysanex.Common.Maui.Brokers.Localizations;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Interactive boolean setting backed by the shared setting base.
/// </summary>
public sealed class PeripheralSettingToggleControlViewModel
  : PeripheralSettingValueControlViewModel
{
  private readonly bool isInverted;

  /// <summary>
  /// Creates a toggle from already resolved setting metadata.
  /// </summary>
  public PeripheralSettingToggleControlViewModel(
    double? value,
    bool isInverted = false,
    string? variableId = null,
    IPeripheralSettingInteractionContext? context = null)
    : base(value, variableId, context) => this.isInverted = isInverted;

  /// <summary>
  /// Maps the numeric setting value to the toggle state.
  /// </summary>
  public override bool IsOn
  {
    get
    {
      // Only exactly 1 counts as raw on; 0, null or any other number count as off before
      // inversion.
      bool isRawOn = Value is 1d;

      return isInverted ? !isRawOn : isRawOn;
    }
    set
    {
      // Switching an inverted toggle on stores 0.
      bool rawValue = isInverted ? !value : value;
      Value = rawValue ? 1d : 0d;
    }
  }

  public string DisplayText => Value is null
    ? "-"
    : Localizer.Current.LocalizeString(IsOn ? "On" : "Off");

  public override string DisplayValue => DisplayText;

  protected override void ValueChanged(double? value)
  {
    base.ValueChanged(value);
    // IsOn and DisplayText are computed from Value, so they need notifying whenever it moves.
    this.OnPropertyChanged(nameof(IsOn));
    this.OnPropertyChanged(nameof(DisplayText));
  }
}

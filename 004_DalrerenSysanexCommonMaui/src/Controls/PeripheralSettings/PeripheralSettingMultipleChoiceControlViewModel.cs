using System.Collections.ObjectModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Interactive setting with a list of read-only choices from protocol metadata.
/// </summary>
public sealed class PeripheralSettingMultipleChoiceControlViewModel
  : PeripheralSettingValueControlViewModel
{
  private readonly ObservableCollection<PeripheralSettingChoiceViewModel> choices = [];

  /// <summary>
  /// Creates a multi-value selector from already resolved setting choices.
  /// </summary>
  public PeripheralSettingMultipleChoiceControlViewModel(
    IReadOnlyList<PeripheralSettingChoiceViewModel> choices,
    double? value,
    string? variableId = null,
    IPeripheralSettingInteractionContext? context = null)
    : base(value, variableId, context)
  {
    // The read-only view wraps the private list before it is filled, so the added choices show
    // through it.
    Choices = new ReadOnlyObservableCollection<PeripheralSettingChoiceViewModel>(
      this.choices);

    foreach (PeripheralSettingChoiceViewModel choice in choices)
    {
      this.choices.Add(choice);
    }
  }

  public ReadOnlyObservableCollection<PeripheralSettingChoiceViewModel> Choices { get; }

  public override string? DisplayValue => SelectedChoiceLabel;

  /// <summary>
  /// Reports the selected value as its localized label and updates the setting.
  /// </summary>
  public string SelectedChoiceLabel
  {
    // A null Value, or one that matches no choice, shows a dash; duplicate values resolve to the
    // first choice.
    get => Choices.FirstOrDefault(choice => choice.Value == Value)?.Label ?? "-";
    set
    {
      PeripheralSettingChoiceViewModel? selectedChoice = Choices
        .FirstOrDefault(choice => string.Equals(
          choice.Label,
          value,
          StringComparison.CurrentCulture));

      // An unknown label or the current value is ignored, so no write request is sent.
      if (selectedChoice is null || selectedChoice.Value == Value)
      {
        return;
      }

      Value = selectedChoice.Value;
    }
  }

  protected override void ValueChanged(double? value)
  {
    base.ValueChanged(value);
    // Every change of Value, including refreshes and rollbacks, must refresh the label binding.
    this.OnPropertyChanged(nameof(SelectedChoiceLabel));
  }
}

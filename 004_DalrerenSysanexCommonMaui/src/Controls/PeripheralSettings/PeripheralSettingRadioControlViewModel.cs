/*
 * Keeps a radio setting's numeric Value in step with the IsSelected flags of its choices. A
 * selection can come from a label (SelectedChoiceLabel), from a choice object (SelectChoice) or
 * from Value changing. Each path resets the flags so only the chosen choice is marked.
 * ValueChanged works out the flags from the new value, lets the base class handle the write, then
 * raises change notifications for the derived properties.
 */
using System.Collections.ObjectModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Interactive setting with exactly one selected choice at a time.
/// </summary>
public sealed class PeripheralSettingRadioControlViewModel
  : PeripheralSettingValueControlViewModel
{
  private readonly ObservableCollection<PeripheralSettingChoiceViewModel> choices = [];

  /// <summary>
  /// Creates a single-value selector from already resolved setting choices.
  /// </summary>
  public PeripheralSettingRadioControlViewModel(
    IReadOnlyList<PeripheralSettingChoiceViewModel> choices,
    double? value,
    string? variableId = null,
    IPeripheralSettingInteractionContext? context = null)
    : base(value, variableId, context)
  {
    Choices = new ReadOnlyObservableCollection<PeripheralSettingChoiceViewModel>(
      this.choices);

    foreach (PeripheralSettingChoiceViewModel choice in choices)
    {
      this.choices.Add(choice);
    }

    // The base constructor set Value while this collection was still empty, so ValueChanged found
    // nothing to mark; the initial selection is made here instead. A null value or one with no
    // matching choice leaves nothing selected.
    PeripheralSettingChoiceViewModel? selectedChoice = this.choices
      .FirstOrDefault(choice => choice.Value == Value);

    if (selectedChoice is not null)
    {
      selectedChoice.IsSelected = true;
    }
  }

  public ReadOnlyObservableCollection<PeripheralSettingChoiceViewModel> Choices { get; }

  /// <summary>
  /// SingleOrDefault throws if more than one choice is flagged, so the flags must stay exclusive.
  /// </summary>
  public PeripheralSettingChoiceViewModel? SelectedChoice
    => choices.SingleOrDefault(choice => choice.IsSelected);

  public override string? DisplayValue => SelectedChoiceLabel;

  /// <summary>
  /// Reports the selected value as its localized label and updates the setting.
  /// </summary>
  public string SelectedChoiceLabel
  {
    get => Choices.FirstOrDefault(choice => choice.Value == Value)?.Label ?? "-";
    set
    {
      PeripheralSettingChoiceViewModel? selectedChoice = Choices
        .FirstOrDefault(choice => string.Equals(
          choice.Label,
          value,
          StringComparison.CurrentCulture));

      // An unknown label, or the label of the current value, changes nothing and publishes no
      // write.
      if (selectedChoice is null || selectedChoice.Value == Value)
      {
        return;
      }

      foreach (PeripheralSettingChoiceViewModel choice in choices)
      {
        // Flags are set before Value so that ValueChanged's first lookup finds this exact choice,
        // even when another choice has the same number.
        choice.IsSelected = ReferenceEquals(choice, selectedChoice);
      }

      Value = selectedChoice.Value;
    }
  }

  /// <summary>
  /// Selects a choice without relying on scalar label comparison.
  /// </summary>
  public void SelectChoice(PeripheralSettingChoiceViewModel selected)
  {
    foreach (PeripheralSettingChoiceViewModel choice in choices)
    {
      choice.IsSelected = ReferenceEquals(choice, selected);
    }

    // If Value already equals the choice's value, no change notification fires, and the flags set
    // above stay as they are.
    Value = selected.Value;
  }

  protected override void ValueChanged(double? value)
  {
    // A choice that is already selected and has this value wins over the first one with the value.
    // For example, if two choices are both 2 and the second was picked, the second stays selected.
    // A value with no match clears every flag.
    PeripheralSettingChoiceViewModel? matched = choices
      .FirstOrDefault(choice => choice.IsSelected && choice.Value == value)
      ?? choices.FirstOrDefault(choice => choice.Value == value);

    foreach (PeripheralSettingChoiceViewModel choice in choices)
    {
      choice.IsSelected = ReferenceEquals(choice, matched);
    }

    base.ValueChanged(value);
    this.OnPropertyChanged(nameof(SelectedChoice));
    this.OnPropertyChanged(nameof(SelectedChoiceLabel));
  }
}

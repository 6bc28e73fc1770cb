/*
 * Builds a fixed list of labelled choices from min, max and step, and shows the numeric Value as
 * the label of the matching choice. BuildChoices runs once in the constructor. Choosing a label
 * sets Value, the base class turns that into a write request, and ValueChanged refreshes
 * SelectedChoiceLabel.
 */
using System.Collections.ObjectModel;
using System.Globalization;

namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

public sealed class PeripheralSettingRangeControlViewModel
  : PeripheralSettingValueControlViewModel
{
  private readonly ObservableCollection<PeripheralSettingChoiceViewModel> choices = [];

  public PeripheralSettingRangeControlViewModel(
    double min,
    double max,
    double step,
    string? format,
    double? value,
    string? variableId = null,
    IPeripheralSettingInteractionContext? context = null)
    : base(value, variableId, context)
  {
    Choices = new ReadOnlyObservableCollection<PeripheralSettingChoiceViewModel>(choices);

    foreach (PeripheralSettingChoiceViewModel choice in BuildChoices(
      min,
      max,
      step,
      format))
    {
      choices.Add(choice);
    }

    Min = min;
    Max = max;
    Step = step;
    // A null format is exposed here as "0", while BuildChoices receives the raw argument and
    // labels such values with the culture's default number text.
    Format = format ?? "0";
  }

  public double Min { get; }

  public double Max { get; }

  public double Step { get; }

  public string Format { get; }

  public ReadOnlyObservableCollection<PeripheralSettingChoiceViewModel> Choices { get; }

  public override string? DisplayValue => SelectedChoiceLabel;

  public string SelectedChoiceLabel
  {
    // Matching uses exact equality, so a value that is not one of the built choices, such as
    // 2.50001 on a 0.5 grid, shows "-".
    get => Choices.FirstOrDefault(choice => choice.Value == Value)?.Label ?? "-";
    set
    {
      PeripheralSettingChoiceViewModel? selectedChoice = Choices
        .FirstOrDefault(choice => string.Equals(
          choice.Label,
          value,
          StringComparison.CurrentCulture));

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
    this.OnPropertyChanged(nameof(SelectedChoiceLabel));
  }

  /// <summary>
  /// Gives min, then the multiples of step that lie strictly between min and max, then max, in
  /// ascending order. For example, min 1, max 10, step 4 gives firstStep 4, then 4, 8, and stops at
  /// 12, so the result is 1, 4, 8, 10.
  /// </summary>
  private static IEnumerable<PeripheralSettingChoiceViewModel> BuildChoices(
    double min,
    double max,
    double step,
    string? format)
  {
    // When max is below min the list is empty, so every label lookup shows "-".
    if (max < min)
    {
      yield break;
    }

    string? trimmedFormat = string.IsNullOrWhiteSpace(format)
      ? null
      : format.Trim();
    List<double> values = [];

    // Min and max are always included, even when they are not multiples of step.
    AddValue(min);

    // A step of zero or less gives only the endpoints, or a single choice when min equals max.
    if (step > 0)
    {
      // The grid lines up with multiples of step counted from zero, not from min. For example, min
      // 0.3 and step 0.5 start at 0.5.
      double firstStep = Math.Ceiling(min / step) * step;

      // The 0.0001 slack keeps max reachable despite floating-point rounding.
      for (long index = 0; firstStep + (index * step) <= max + 0.0001; index++)
      {
        // Multiplying the index avoids adding step again and again, which would let rounding error
        // build up.
        double value = Tidy(firstStep + (index * step));

        // Values within 0.0001 of an endpoint are skipped so each endpoint appears once, with its
        // exact value.
        if (Math.Abs(value - min) > 0.0001 && Math.Abs(value - max) > 0.0001)
        {
          AddValue(value);
        }
      }
    }

    AddValue(max);

    foreach (double value in values)
    {
      // Labels use the current culture, so the decimal separator follows the device locale.
      string label = trimmedFormat is null
        ? value.ToString(CultureInfo.CurrentCulture)
        : value.ToString(trimmedFormat, CultureInfo.CurrentCulture);

      yield return new PeripheralSettingChoiceViewModel(label, string.Empty, value);
    }

    // Printing with 15 significant digits and parsing back removes binary noise; for example, 3 ×
    // 0.1 gives 0.30000000000000004, which becomes 0.3.
    static double Tidy(double value)
    {
      return double.Parse(
        value.ToString("G15", CultureInfo.InvariantCulture),
        CultureInfo.InvariantCulture);
    }

    void AddValue(double value)
    {
      // Values within 0.0001 of one already in the list are dropped, so the first one added wins.
      if (!values.Any(existing => Math.Abs(existing - value) <= 0.0001))
      {
        values.Add(value);
      }
    }
  }
}

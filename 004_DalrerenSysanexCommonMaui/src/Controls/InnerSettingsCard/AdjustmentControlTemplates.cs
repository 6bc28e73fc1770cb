/*
 * Holds the bindable state for three kinds of adjustment control (stepper, range and segment) and
 * picks the template that renders it. An AdjustmentContext is passed as the item, the selector
 * reads its ControlType, and the chosen template binds to the field group named for that kind.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections;

namespace Dalreren.Sysanex.Common.Maui.Controls.InnerSettingsCard;

/// <summary>
/// ViewModel-friendly context class for passing adjustment control state to DataTemplate.
/// Implements observable pattern for data binding.
/// </summary>
public partial class AdjustmentContext : ObservableObject
{
    /// <summary>
    /// The toolkit generates a public property with change notification from each field, such as
    /// ControlType from _controlType, which is why the class is partial.
    /// </summary>
    [ObservableProperty] private AdjustmentType _controlType;
    [ObservableProperty] private double _stepperValue;
    [ObservableProperty] private double _stepperMin;
    [ObservableProperty] private double _stepperMax;
    [ObservableProperty] private string? _stepperUnit;
    [ObservableProperty] private double _rangeValue;
    [ObservableProperty] private double _rangeMin;
    [ObservableProperty] private double _rangeMax;
    [ObservableProperty] private string? _rangeFormat;
    [ObservableProperty] private string? _segmentDisplayMemberPath;
    [ObservableProperty] private IEnumerable? _segmentItemSource;
    [ObservableProperty] private object? _segmentSelectedItem;
}

/// <summary>
/// Template selector that picks the appropriate DataTemplate based on the AdjustmentType.
/// </summary>
public class AdjustmentTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// If one of these is left unset, OnSelectTemplate returns null for the items that map to it.
    /// </summary>
    public DataTemplate StepperTemplate { get; set; }
    public DataTemplate RangeTemplate { get; set; }
    public DataTemplate SegmentTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // An item that is not an AdjustmentContext, null included, falls back to the stepper
        // template.
        if (item is not AdjustmentContext context)
            return StepperTemplate;

        // Any enum value outside the three listed ones, such as an out-of-range integer cast to
        // AdjustmentType, also gets the stepper template.
        return context.ControlType switch
        {
            AdjustmentType.Stepper => StepperTemplate,
            AdjustmentType.Range => RangeTemplate,
            AdjustmentType.Segment => SegmentTemplate,
            _ => StepperTemplate
        };
    }
}

/*
 * Date picker that switches between a single-date view and a compare-dates range view. Mode and
 * SelectedModeLabel are kept in step through two lookups built from DatePickerModes, and a flag
 * stops their change handlers from re-entering each other. Each switch resets the control for the
 * other mode, sets the visual state of calendarLayout and re-checks the Apply button. On opening,
 * the child controls are loaded from Model.Draft when a model exists, otherwise from SelectedDate
 * and SelectedDates. ApplySelection writes back to the same place, filling the active mode's value
 * and clearing the other.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using CommunityToolkit.Maui.Layouts;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker;

public partial class BionicDatePicker
{
    /// <summary>
    /// Defaults to SingleDate; every change goes through OnModeChanged, which also updates the
    /// label.
    /// </summary>
    public static readonly BindableProperty ModeProperty = BindableProperty.Create(
        nameof(Mode),
        typeof(DatePickerMode),
        typeof(BionicDatePicker),
        DatePickerMode.SingleDate,
        BindingMode.TwoWay,
        propertyChanged: OnModeChanged);

    public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(
        nameof(SelectedDate),
        typeof(DateTime?),
        typeof(BionicDatePicker),
        default(DateTime?),
        BindingMode.TwoWay);

    public static readonly BindableProperty SelectedDatesProperty = BindableProperty.Create(
        nameof(SelectedDates),
        typeof(DateRange),
        typeof(BionicDatePicker),
        null,
        BindingMode.TwoWay);

    /// <summary>
    /// Setting a label that matches an entry in DatePickerModes changes Mode; any other label is
    /// stored but changes nothing else.
    /// </summary>
    public static readonly BindableProperty SelectedModeLabelProperty = BindableProperty.Create(
        nameof(SelectedModeLabel),
        typeof(string),
        typeof(BionicDatePicker),
        null,
        BindingMode.TwoWay,
        propertyChanged: OnSelectedModeLabelChanged);

    /// <summary>
    /// Used as StateContainer state names on calendarLayout.
    /// </summary>
    private const string SingleDateState = nameof(SingleDateState);
    private const string DateRangeState = nameof(DateRangeState);

    /// <summary>
    /// ToDictionary throws on duplicate keys, so two modes with the same localized label would fail
    /// in the constructor.
    /// </summary>
    private readonly Dictionary<string, DatePickerMode> _labelToMode;
    private readonly Dictionary<DatePickerMode, string> _modeToLabel;

    /// <summary>
    /// Keeps SwitchState from running before InitializeComponent has created the named child
    /// controls.
    /// </summary>
    private bool _isViewInitialized;
    /// <summary>
    /// Set while either change handler runs, so the property it assigns does not re-enter the other
    /// handler.
    /// </summary>
    private bool _isSyncingMode;

    public DatePickerMode Mode
    {
        get => (DatePickerMode)GetValue(ModeProperty);
        set => SetValue(ModeProperty, value);
    }

    public DateTime? SelectedDate
    {
        get => (DateTime?)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    public DateRange? SelectedDates
    {
        get => (DateRange?)GetValue(SelectedDatesProperty);
        set => SetValue(SelectedDatesProperty, value);
    }

    public string? SelectedModeLabel
    {
        get => (string?)GetValue(SelectedModeLabelProperty);
        set => SetValue(SelectedModeLabelProperty, value);
    }

    /// <summary>
    /// Labels are localized once, when each instance is created.
    /// </summary>
    public DatePickerModeItem[] DatePickerModes { get; } =
    [
        new() { Label = Brokers.Localizations.Localizer.Current.LocalizeString("date")!, Value = DatePickerMode.SingleDate },
        new() { Label = Brokers.Localizations.Localizer.Current.LocalizeString("compare_dates")!, Value = DatePickerMode.DateRange }
    ];

    public BionicDatePicker()
    {
        // Built before InitializeComponent because the change handlers index these lookups and may
        // run during it.
        _labelToMode = DatePickerModes.ToDictionary(m => m.Label, m => m.Value);
        _modeToLabel = DatePickerModes.ToDictionary(m => m.Value, m => m.Label);

        InitializeComponent();

        _isViewInitialized = true;
        // The label starts null, so this assignment changes it and runs
        // OnSelectedModeLabelChanged.
        SelectedModeLabel = _modeToLabel[Mode];

        SwitchState(this, Mode);

        // Edits in either child control re-check whether Apply can be enabled.
        dateFilterControl.PropertyChanged += OnChildControlPropertyChanged;
        compareDatesFilterControl.PropertyChanged += OnChildControlPropertyChanged;
    }

    private void OnChildControlPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName is nameof(DateFilterControl.Date) or nameof(CompareDatesFilterControl.SelectedDates))
            UpdateApplyButtonState();
    }

    private static void OnModeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // For example, setting Mode to DateRange sets the label to the localized compare_dates
        // text; the flag then stops the label handler from setting Mode again.
        if (bindable is not BionicDatePicker picker || picker._isSyncingMode)
            return;

        picker._isSyncingMode = true;

        var mode = (DatePickerMode)newValue;
        // Throws KeyNotFoundException for a mode value that is not listed in DatePickerModes.
        picker.SelectedModeLabel = picker._modeToLabel[mode];

        if (picker._isViewInitialized)
            SwitchState(picker, mode);

        picker._isSyncingMode = false;
    }

    private static void OnSelectedModeLabelChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not BionicDatePicker picker || picker._isSyncingMode)
            return;

        picker._isSyncingMode = true;

        // A null or unknown label leaves Mode and the view unchanged.
        if (newValue is string label && picker._labelToMode.TryGetValue(label, out var mode))
        {
            picker.Mode = mode;

            if (picker._isViewInitialized)
                SwitchState(picker, mode);
        }

        picker._isSyncingMode = false;
    }

    private static void SwitchState(BionicDatePicker picker, DatePickerMode mode)
    {
        // Resets the control for the mode being left.
        if (mode == DatePickerMode.SingleDate)
            picker.compareDatesFilterControl.ResetSelection();
        else
            picker.dateFilterControl.ResetFocus();

        var stateName = mode == DatePickerMode.SingleDate
            ? SingleDateState
            : DateRangeState;

        StateContainer.SetCurrentState(picker.calendarLayout, stateName);
        picker.UpdateApplyButtonState();
    }

    protected override void OnPickerOpened()
    {
        var model = Model;

        if (model is not null)
        {
            Mode = model.Draft.Mode;
            dateFilterControl.Date = model.Draft.SelectedDate;
            // Copied into a new DateRange so the compare control and the draft do not share one
            // instance.
            compareDatesFilterControl.SelectedDates = model.Draft.SelectedDates != null
                ? new DateRange(model.Draft.SelectedDates.StartDate, model.Draft.SelectedDates.EndDate)
                : null;
        }
        else
        {
            // Without a model, Mode is not changed here and keeps its current value.
            dateFilterControl.Date = SelectedDate;
            compareDatesFilterControl.SelectedDates = SelectedDates != null
                ? new DateRange(SelectedDates.StartDate, SelectedDates.EndDate)
                : null;
        }

        // Runs after both controls are loaded, because loading may leave the selection incomplete.
        UpdateApplyButtonState();
    }

    protected override void ApplySelection()
    {
        var model = Model;

        if (model is not null)
        {
            // The value for the inactive mode is set to null, so the draft holds a selection for
            // one mode only.
            model.Draft.Mode = Mode;
            switch (Mode)
            {
                case DatePickerMode.SingleDate:
                    model.Draft.SelectedDate = dateFilterControl.Date;
                    model.Draft.SelectedDates = null;
                    break;
                case DatePickerMode.DateRange:
                    model.Draft.SelectedDates = compareDatesFilterControl.SelectedDates != null
                        ? new DateRange(compareDatesFilterControl.SelectedDates.StartDate, compareDatesFilterControl.SelectedDates.EndDate)
                        : null;
                    model.Draft.SelectedDate = null;
                    break;
            }
        }
        else
        {
            switch (Mode)
            {
                case DatePickerMode.SingleDate:
                    // The bound value for the other mode is cleared, so at most one of
                    // SelectedDate and SelectedDates stays set.
                    SelectedDate = dateFilterControl.Date;
                    SelectedDates = null;
                    break;
                case DatePickerMode.DateRange:
                    SelectedDates = compareDatesFilterControl.SelectedDates != null
                        ? new DateRange(compareDatesFilterControl.SelectedDates.StartDate, compareDatesFilterControl.SelectedDates.EndDate)
                        : null;
                    SelectedDate = null;
                    break;
            }
        }
    }

    protected override void ResetState()
    {
        // Resets both controls, whichever mode is active.
        dateFilterControl.ResetFocus();
        compareDatesFilterControl.ResetSelection();
    }

    /// <summary>
    /// Apply is enabled only when the visible control holds a complete selection: a date, or a
    /// range with both ends.
    /// </summary>
    private void UpdateApplyButtonState()
    {
        // For example, in range mode a StartDate with a null EndDate disables Apply.
        ApplyButton.IsEnabled = Mode == DatePickerMode.SingleDate
            ? dateFilterControl.Date.HasValue
            : compareDatesFilterControl.SelectedDates is { StartDate: not null, EndDate: not null };
    }
}

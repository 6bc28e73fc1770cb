/*
 * Keeps the bindable state of an inline peripheral action card: a title, a status, a progress
 * value from 0 to 100, three text lines and an optional command. Callers drive it through Start,
 * UpdateProgress, Complete, Fail and Reset, which overwrite these fields in place.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard;

/// <summary>
/// Observable inline card content that moves between states without dynamically creating child cards.
/// </summary>
public partial class PeripheralActionContext : ObservableObject
{
    [ObservableProperty]
    public partial string? Title { get; set; }

    [ObservableProperty]
    public partial PeripheralActionState Status { get; set; } = PeripheralActionState.Idle;

    [ObservableProperty]
    public partial double Progress { get; set; }

    [ObservableProperty]
    public partial string? ProgressHeading { get; set; }

    [ObservableProperty]
    public partial string? Description { get; set; }

    [ObservableProperty]
    public partial string? NoteText { get; set; }

    [ObservableProperty]
    public partial ICommand? PrimaryActionCommand { get; set; }

    /// <summary>
    /// HasDetails has no change notification of its own, so the hooks at the end raise it. Progress
    /// is not read here, so an Idle card with nonzero Progress and no text still gives false.
    /// </summary>
    public bool HasDetails =>
        !string.IsNullOrEmpty(ProgressHeading) ||
        !string.IsNullOrEmpty(Description) ||
        !string.IsNullOrEmpty(NoteText) ||
        Status != PeripheralActionState.Idle;

    /// <summary>
    /// Progress goes back to 0 and all three text lines are replaced, so any argument left out
    /// clears its line to null. None of the transitions touch Title.
    /// </summary>
    public void Start(
        string? heading = null,
        string? description = null,
        string? note = null)
    {
        Status = PeripheralActionState.InProgress;
        Progress = 0;
        ProgressHeading = heading;
        Description = description;
        NoteText = note;
    }

    public void UpdateProgress(double progress)
    {
        Status = PeripheralActionState.InProgress;
        // Out-of-range values are pinned to the range, so 130 becomes 100 and -5 becomes 0. The
        // call also forces InProgress, even after Complete or Fail.
        Progress = Math.Clamp(progress, 0, 100);
    }

    public void Complete(
        string? heading = null,
        string? description = null,
        string? note = null)
    {
        Status = PeripheralActionState.Completed;
        Progress = 100;
        ProgressHeading = heading;
        Description = description;
        NoteText = note;
    }

    public void Fail(
        string? heading = null,
        string? description = null,
        string? note = null)
    {
        // Progress is left as it was, so a failed card still shows how far the action got.
        Status = PeripheralActionState.Failed;
        ProgressHeading = heading;
        Description = description;
        NoteText = note;
    }

    public void Reset()
    {
        Status = PeripheralActionState.Idle;
        Progress = 0;
        ProgressHeading = null;
        Description = null;
        NoteText = null;
    }

    /// <summary>
    /// Each text or status change announces HasDetails again so bound visibility updates.
    /// </summary>
    partial void OnDescriptionChanged(string? value) => OnPropertyChanged(nameof(HasDetails));

    partial void OnNoteTextChanged(string? value) => OnPropertyChanged(nameof(HasDetails));

    partial void OnProgressHeadingChanged(string? value) => OnPropertyChanged(nameof(HasDetails));

    partial void OnStatusChanged(PeripheralActionState value) => OnPropertyChanged(nameof(HasDetails));
}

/*
 * Maps the radio button's checked and enabled flags to a visual state on its templated
 * innerBorder, reapplied on load and whenever the base control recomputes its state.
 */
using Microsoft.Maui.Controls;

namespace Dalreren.Sysanex.Common.Maui.Controls.Selections;

public partial class SegmentItem : RadioButton
{
    private Border _innerBorder;

    public SegmentItem()
    {
        InitializeComponent();

        Loaded += (_, _) =>
        {
            UpdateVisualState();
        };
    }

    protected override void ChangeVisualState()
    {
        base.ChangeVisualState();
        UpdateVisualState();
    }

    public void UpdateVisualState()
    {
        // The lookup is cached, but retried while it is still null.
        if (_innerBorder is null)
            _innerBorder = GetTemplateChild("innerBorder") as Border;

        if (_innerBorder is null)
            return;

        // Disabled states come first, so checked and disabled gives CheckedDisabled.
        string state = (IsChecked, IsEnabled) switch
        {
            (true, false) => "CheckedDisabled",
            (false, false) => "UnCheckedDisabled",
            (true, true) => "Checked",
            _ => "Unchecked"
        };

        VisualStateManager.GoToState(_innerBorder, state);
    }
}

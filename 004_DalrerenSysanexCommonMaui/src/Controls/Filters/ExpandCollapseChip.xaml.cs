/*
 * A text chip that toggles the chip bar's expansion: when collapsed it shows the hidden count,
 * such as "+ 3", and when expanded it shows the localized show_less text.
 */
using Dalreren.Sysanex.Common.Maui.Brokers.Localizations;
using Dalreren.Sysanex.Common.Maui.Views.Controls.Chips;

namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public partial class ExpandCollapseChip : BionicChipControl
{
    public ExpandCollapseChip(int hiddenCount, bool isExpanded)
    {
        InitializeComponent();
        ControlTemplate = (ControlTemplate)Resources["TextChipControlTemplate"];
        Text = isExpanded ? Localizer.Current.LocalizeString("show_less") : $"+ {hiddenCount}";
    }
}

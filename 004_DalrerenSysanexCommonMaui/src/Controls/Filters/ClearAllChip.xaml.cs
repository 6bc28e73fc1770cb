/*
 * A chip that uses the shared text chip template; its clear-all action comes from the Command that
 * FilterChipBar assigns.
 */
using Dalreren.Sysanex.Common.Maui.Extensions.Localizations;
using Dalreren.Sysanex.Common.Maui.Views.Controls.Chips;

namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public partial class ClearAllChip : BionicChipControl
{
    public ClearAllChip()
    {
        InitializeComponent();
        ControlTemplate = (ControlTemplate)Resources["TextChipControlTemplate"];
    }
}

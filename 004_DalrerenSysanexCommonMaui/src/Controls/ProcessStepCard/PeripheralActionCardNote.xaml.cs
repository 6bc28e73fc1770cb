/*
 * Code-behind for a MAUI view whose layout is defined in its paired XAML markup.
 */
using CommunityToolkit.Maui.Converters;

using Dalreren.Sysanex.Common.Maui.Controls.Notes;

namespace Dalreren.Sysanex.Common.Maui.Controls.ProcessStepCard;

public partial class PeripheralActionCardNote : ContentView
{
    public PeripheralActionCardNote()
    {
        // Builds the XAML-declared child elements; without this call the view stays empty.
        InitializeComponent();
    }
}

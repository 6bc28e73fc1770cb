namespace Dalreren.Sysanex.Common.Maui.Controls.Labels;

/// <summary>
/// Placeholder label of an input container. The container moves it between the visual states
/// Normal, Focused, Error, FocusedError and Disabled, which set its text colour.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InputLabel : Label
{
    public InputLabel()
    {
        InitializeComponent();
    }
}

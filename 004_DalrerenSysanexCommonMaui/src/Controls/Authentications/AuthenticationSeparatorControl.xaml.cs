/*
 * Code-behind for a content view whose constructor only loads its XAML-defined layout.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Authentications;

public partial class AuthenticationSeparatorControl : ContentView
{
    public AuthenticationSeparatorControl()
    {
        InitializeComponent();
    }
}

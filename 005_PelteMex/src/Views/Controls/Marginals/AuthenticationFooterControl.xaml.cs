/*
 * Code-behind for a content view that loads its XAML layout when constructed.
 */
using PelteMex.ViewModels;

namespace PelteMex.Views.Controls.Marginals;

public partial class AuthenticationFooterControl : ContentView
{
    public AuthenticationFooterControl()
    {
        // Named XAML elements stay unset until this call runs.
        InitializeComponent();
    }
}

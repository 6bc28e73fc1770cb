/*
 * Builds the page by setting a new AuthenticationViewModel as its binding context, then loading
 * its XAML-defined controls.
 */
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

public partial class AuthenticationPage
{
    public AuthenticationPage()
    {
        BindingContext = new AuthenticationViewModel();
        InitializeComponent();
    }
}

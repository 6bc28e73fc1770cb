/*
 * Startup page that builds its XAML layout, then binds it to a new authentication view model.
 */
using CommunityToolkit.Maui.Core;
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

public partial class ApplicationStartupPage : ContentPage
{
    public ApplicationStartupPage()
    {
        InitializeComponent();
        BindingContext = new AuthenticationViewModel();
    }
}

/*
 * Loads the page's XAML layout, then binds it to a new terms view model.
 */
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

public partial class TermsAndConditionsPage : ContentPage
{
    public TermsAndConditionsPage()
    {
        InitializeComponent();
        // Each page instance gets its own view model.
        BindingContext = new TermsAndConditionsViewModel();
    }
}

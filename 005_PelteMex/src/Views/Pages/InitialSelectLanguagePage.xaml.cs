/*
 * Page for choosing a language, bound to a new LocalizationViewModel.
 */
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

public partial class InitialSelectLanguagePage : ContentPage
{
    public InitialSelectLanguagePage()
    {
        // Set before InitializeComponent so bindings see this context when the XAML loads.
        BindingContext = new LocalizationViewModel();
        InitializeComponent();
    }
}

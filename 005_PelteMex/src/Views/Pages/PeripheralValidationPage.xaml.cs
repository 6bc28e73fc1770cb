/*
 * Gives each page instance its own new view model, set as the binding context before the XAML
 * layout loads.
 */
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

public partial class PeripheralValidationPage : ContentPage
{
    public PeripheralValidationPage()
    {
        BindingContext = new PeripheralValidationViewModel();
        InitializeComponent();
    }
}

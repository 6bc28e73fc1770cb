/*
 * Gives each new page its own fresh view model.
 */
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

public partial class PeripheralOperationPage : ContentPage
{
    public PeripheralOperationPage()
    {
        // Set before InitializeComponent, so XAML bindings resolve against it from the start.
        BindingContext = new PeripheralOperationViewModel();
        InitializeComponent();
    }
}

/*
 * MAUI page that loads its XAML layout and binds a new view model.
 */
using Microsoft.Maui.Controls;
using PelteMex.Models.Views.Controls;
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

public partial class InitialAssistantPage : ContentPage
{
    public InitialAssistantPage()
    {
        InitializeComponent();
        // Each page instance owns a separate view model.
        BindingContext = new PeripheralSelectionViewModel();
    }
}

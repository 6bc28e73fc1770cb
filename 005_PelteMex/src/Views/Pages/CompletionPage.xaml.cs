/*
 * MAUI page that loads its XAML, then binds a new CompletionViewModel.
 */
using PelteMex.ViewModels;
using Microsoft.Maui.Controls;

namespace PelteMex.Views.Pages;

public partial class CompletionPage : ContentPage
{
    public CompletionPage()
    {
        InitializeComponent();
        BindingContext = new CompletionViewModel();
    }
}

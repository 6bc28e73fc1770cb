/*
 * Page that creates its peripheral selection view model as its binding context, then loads its
 * XAML layout.
 */
using Dalreren.Sysanex.Common.Maui.Extensions;
using PelteMex.ViewModels;
using PelteMex.Views.Controls.Marginals;
using PelteMex.Views.Controls.NavigationBarTitleViews;
using PelteMex.Views.Controls.Peripherals;

namespace PelteMex.Views.Pages;

public partial class PeripheralTypeSelectionPage : ContentPage
{
  public PeripheralTypeSelectionPage()
  {
    // Set before InitializeComponent, so bindings built from the XAML resolve against this view
    // model as soon as they are created.
    BindingContext = new PeripheralSelectionViewModel();
    InitializeComponent();
  }
}

/*
 * Builds the language-change page, bound to a new LocalizationViewModel.
 */
using CommunityToolkit.Maui.Behaviors;
using PelteMex.ViewModels;

namespace PelteMex.Views.Pages;

public partial class ChangeLanguagePage
{
    public ChangeLanguagePage()
    {
        // Set before InitializeComponent so XAML bindings find this context when created.
        BindingContext = new LocalizationViewModel();
        InitializeComponent();
    }
}

/*
 * Page code-behind that builds its own view model as binding context and lets a tap hide or reveal
 * the password text.
 */
using PelteMex.ViewModels;


namespace PelteMex.Views.Pages;

public partial class AuthenticationPage : ContentPage
{
    public AuthenticationPage()
    {
        // Set before InitializeComponent so XAML bindings find their source while the markup
        // loads.
        BindingContext = new AuthenticationViewModel();
        InitializeComponent();
    }

    /// <summary>
    /// Cast throws if BindingContext is later replaced by another type.
    /// </summary>
    public AuthenticationViewModel ViewModel => (AuthenticationViewModel)BindingContext;

    void PasswordToggle_Tapped(object sender, TappedEventArgs e)
    {
        // Toggle password visibility
        passwordInput.IsPassword = !passwordInput.IsPassword;
    }
}

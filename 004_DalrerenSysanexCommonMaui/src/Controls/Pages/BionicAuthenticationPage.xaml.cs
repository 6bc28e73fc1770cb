/*
 * Shows a content page whose title and subtitle are bindable properties copied into two labels
 * taken by name from its control template. Later changes to either property are pushed into those
 * labels. A localization service is resolved lazily and supplies the link that the contact button
 * opens in the system browser.
 */
using CommunityToolkit.Maui.Behaviors;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.Localizations;
using Dalreren.Sysanex.Common.Maui.Brokers.Toasts;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;
using Dalreren.Sysanex.Common.Maui.Utils;

namespace Dalreren.Sysanex.Common.Maui.Controls.Pages;

public partial class BionicAuthenticationPage : ContentPage
{
    private const string PageTitle = "PageTitle";
    private const string PageSubtitle = "PageSubtitle";

    /// <summary>
    /// Both labels stay null until OnApplyTemplate runs, and also when the template has no part by
    /// that name or the part is not a Label.
    /// </summary>
    private Label TitleLabel;
    private Label SubtitleLabel;
    private static ILocalizationBroker clientImplementation;

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(BionicAuthenticationPage));

    public string Title
    {
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    public static readonly BindableProperty SubtitleProperty =
        BindableProperty.Create(nameof(Subtitle), typeof(string), typeof(BionicAuthenticationPage));

    public string Subtitle
    {
        get { return (string)GetValue(SubtitleProperty); }
        set { SetValue(SubtitleProperty, value); }
    }

    public BionicAuthenticationPage()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// The service is resolved once and cached in a static field that every instance shares; with
    /// no application services this throws InvalidOperationException instead of returning null.
    /// </summary>
    public static ILocalizationBroker Client => clientImplementation ??= IPlatformApplication.Current?.Services?.GetRequiredService<ILocalizationBroker>() ?? throw new InvalidOperationException("Missing application services.");

    protected override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // These names must match the x:Name of the template parts.
        TitleLabel = GetTemplateChild(PageTitle) as Label;
        SubtitleLabel = GetTemplateChild(PageSubtitle) as Label;
    }

    protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // The null-conditional assignment skips the update while the label is still null, for
        // example before the template is applied.
        if (propertyName == nameof(Title))
        {
            TitleLabel?.Text = Title;
        }
        else if (propertyName == nameof(Subtitle))
        {
            SubtitleLabel?.Text = Subtitle;
        }
    }

    private async void ContactUsButton_Clicked(object sender, EventArgs e)
    {
        BrowserLaunchOptions options = new()
        {
            TitleMode = BrowserTitleMode.Hide,
            PreferredControlColor = ColorTokens.BrandHighlight,
            PreferredToolbarColor = ColorTokens.BrandHighlight
        };
        
        // The address comes from a localized resource key, so it can differ per language.
        await Browser.Default.OpenAsync(Client.LocalizeString("Contact_us_website"), options);
    }

    private static async Task NavigateToAsync(string route)
    {
        try
        {
            await Shell.Current.GoToAsync(route);
        }
        catch (Exception)
        {
        }
    }

    private void ChangeLanguageButton_Clicked(object sender, EventArgs e)
    {
        ToastBroker.ShowInformationToast("Not implemented");
    }
}

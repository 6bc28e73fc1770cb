/*
 * Backs the terms page: the user must tick both the privacy notice and the terms of use before the
 * agree command can run. Agreeing records acceptance through the cloud API and then replaces the
 * navigation root with the peripheral type selection page. Failures are logged and not rethrown,
 * so the user stays on this page. Another command opens an external site in the browser.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using PelteMex.Brokers.DarkModes;
using PelteMex.Brokers.Navigations;
using PelteMex.Services.Foundations.CloudApis;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Views.Pages;

namespace PelteMex.ViewModels;

public partial class TermsAndConditionsViewModel : ObservableObject
{
    /// <summary>
    /// Each change to either flag re-evaluates the agree command's CanExecute, so the bound button
    /// enables as soon as both are ticked.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AgreeToTermsAndConditionsCommand))]
    private bool agreedToPrivacyNotice;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AgreeToTermsAndConditionsCommand))]
    private bool agreedToTermsOfUse;

    private readonly ILoggingBroker<TermsAndConditionsViewModel> logger;
    private readonly ILocalizationService localizationService;
    private readonly INavigationBroker navigationBroker;
    private readonly ICloudApiService cloudApiService;

    public TermsAndConditionsViewModel()
    {
        logger = IPlatformApplication.Current!.Services.GetRequiredService<ILoggingBroker<TermsAndConditionsViewModel>>();
        navigationBroker = IPlatformApplication.Current!.Services.GetRequiredService<INavigationBroker>();
        cloudApiService = IPlatformApplication.Current!.Services.GetRequiredService<ICloudApiService>();
        localizationService = IPlatformApplication.Current!.Services.GetRequiredService<ILocalizationService>();
    }

    private bool AgreedToTerms() =>
        AgreedToPrivacyNotice && AgreedToTermsOfUse;

    /// <summary>
    /// The toolkit generates AgreeToTermsAndConditionsCommand from this method, dropping the Async
    /// suffix; it can run only while AgreedToTerms returns true.
    /// </summary>
    [RelayCommand(CanExecute = nameof(AgreedToTerms))]
    public async Task AgreeToTermsAndConditionsAsync() => await TryCatch(async () =>
    {
        await cloudApiService.AcceptAgreementsAsync();
        // Navigation follows acceptance, so a failed API call leaves the user on this page.
        await navigationBroker.NavigateToNewRootAsync(typeof(PeripheralTypeSelectionPage));
    });

    [RelayCommand]
    public async Task NavigateToDalrerenGlobalAsync() =>
        await navigationBroker.NavigateToExternalBrowserUriAsync("https://manufacturer.example/global");

    /// <summary>
    /// Runs the action and routes any exception to logging instead of letting it reach the command.
    /// </summary>
    private async Task TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try { await returningNothingFunction(); }
        catch (Exception exception) { LogAndRenderDependencyError(exception); }
    }

    private void LogAndRenderDependencyError(
        Exception exception,
        string localizedExceptionMessage = "something_went_wrong")
    {
        logger.LogError(exception);
        localizedExceptionMessage = localizationService.GetLocalizedString(localizedExceptionMessage);
    }

    private delegate Task ReturningNothingFunction();
}

/*
 * Backs the terms page. Two agreement flags gate a command that records acceptance through the
 * cloud API and then replaces the navigation root with the peripheral type selection page.
 * Failures in that command are logged instead of propagating.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PelteMex.Brokers.Navigations;
using Microsoft.Extensions.DependencyInjection;
using PelteMex.Services.Foundations.CloudApis;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Views.Pages;
using Dalreren.Sysanex.Common.Brokers.Loggings;

namespace PelteMex.ViewModels;

public partial class TermsAndConditionsViewModel : ObservableObject
{
    /// <summary>
    /// Each change re-evaluates the agree command's CanExecute, so the command turns on only once
    /// both flags are true.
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

    /// <summary>
    /// Resolves its dependencies from the running app's service provider. GetRequiredService throws
    /// if any of them is not registered.
    /// </summary>
    public TermsAndConditionsViewModel()
    {
        logger = IPlatformApplication.Current!.Services.GetRequiredService<ILoggingBroker<TermsAndConditionsViewModel>>();
        navigationBroker = IPlatformApplication.Current!.Services.GetRequiredService<INavigationBroker>();
        cloudApiService = IPlatformApplication.Current!.Services.GetRequiredService<ICloudApiService>();
        localizationService = IPlatformApplication.Current!.Services.GetRequiredService<ILocalizationService>();
    }

    private bool AgreedToTerms()
    {
        return AgreedToPrivacyNotice && AgreedToTermsOfUse;
    }

    /// <summary>
    /// Navigation happens only after AcceptAgreementsAsync completes. If it throws, the user stays
    /// on this page and the exception goes to LogAndRenderDependencyError.
    /// </summary>
    [RelayCommand(CanExecute = nameof(AgreedToTerms))]
    public async Task AgreeToTermsAndConditionsAsync() => await TryCatch(async () =>
    {
        await cloudApiService.AcceptAgreementsAsync();
        await navigationBroker.NavigateToNewRootAsync(typeof(PeripheralTypeSelectionPage));
    });

    /// <summary>
    /// Not wrapped in TryCatch, so an exception from opening the browser reaches the command.
    /// </summary>
    [RelayCommand]
    public async Task NavigateToDalrerenGlobalAsync()
    {
        await navigationBroker.NavigateToExternalBrowserUriAsync("https://www.company.example/global");
    }

    private delegate Task ReturningNothingFunction();

    private async Task TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try
        {
            await returningNothingFunction();
        }
        catch (Exception exception)
        {
            LogAndRenderDependencyError(exception);
        }
    }
    /// <summary>
    /// The second parameter is a localization key, looked up through the localization service after
    /// the exception is logged.
    /// </summary>
    private void LogAndRenderDependencyError(Exception exception, String localizedExceptionMessage = "something_went_wrong")
    {
        logger.LogError(exception);

        localizedExceptionMessage = localizationService.GetLocalizedString(localizedExceptionMessage);
    }
}

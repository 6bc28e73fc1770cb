/*
 * Backs the completion screen. It resolves its dependencies from the platform service provider and
 * exposes a single relay command, UpdateAnotherDeviceAsync, which sends navigation back to the
 * root page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using PelteMex.Brokers.Navigations;
using PelteMex.Services.Foundations.Authentications;
using PelteMex.Services.Foundations.Localizations;

namespace PelteMex.ViewModels;

public partial class CompletionViewModel : ObservableObject
{
    private readonly ILoggingBroker<CompletionViewModel> logger;
    private readonly INavigationBroker navigationBroker;
    private readonly IAuthenticationService authenticationService;
    private readonly ILocalizationService localizationService;

    public CompletionViewModel()
    {
        this.logger = IPlatformApplication.Current.Services.GetRequiredService<ILoggingBroker<CompletionViewModel>>();
        this.navigationBroker = IPlatformApplication.Current.Services.GetRequiredService<INavigationBroker>();
        this.authenticationService = IPlatformApplication.Current.Services.GetRequiredService<IAuthenticationService>();
        this.localizationService = IPlatformApplication.Current.Services.GetRequiredService<ILocalizationService>();
    }

    [RelayCommand]
    public async Task UpdateAnotherDeviceAsync()
    {
        // This returns to the existing root page instead of replacing it, unlike the
        // NavigateToNewRootAsync calls used after login.
        await this.navigationBroker.NavigateToRootAsync();
    }  
}

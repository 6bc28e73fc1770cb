/*
 * Backs the login screen: it holds the email, password, their validity flags and the remember-me
 * choice as observable properties, and exposes relay commands for logging in and for navigation.
 * LoginCommand is enabled only while LoginFormIsValid passes, and any change to the email, the
 * password or either validity flag makes it re-check. LoginAsync runs inside TryCatch, which turns
 * each failure into a localization key shown through ErrorMessage. A successful login
 * authenticates, saves the remember-me choice, syncs data, refreshes translations, and then picks
 * a new root page by whether any agreements are still unaccepted.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using PelteMex.Brokers.LocalStorages;
using PelteMex.Brokers.Navigations;
using PelteMex.Models.Services.Foundations.Authentications.Exceptions;
using PelteMex.Services.Foundations.Authentications;
using PelteMex.Services.Foundations.CloudApis;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Utils;
using PelteMex.Views.Pages;

namespace PelteMex.ViewModels;

public partial class AuthenticationViewModel : ObservableObject
{
    private readonly ILoggingBroker<AuthenticationViewModel> logger;
    private readonly INavigationBroker navigationBroker;
    private readonly ILocalStorageBroker localStorageBroker;
    private readonly ICloudApiService cloudApiService;
    private readonly ILocalizationService localizationService;
    private readonly IAuthenticationService authenticationService;

    [ObservableProperty]
    public string version;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoginCommand))]
    private string email = "";

    /// <summary>
    /// Nothing in this class assigns this flag, so it must be set from outside through the
    /// generated EmailIsValid property. Each change re-queries LoginCommand's CanExecute, just as
    /// PasswordIsValid does.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoginCommand))]
    private bool emailIsValid;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoginCommand))]
    private string password = "";

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LoginCommand))]
    private bool passwordIsValid;

    [ObservableProperty]
    private string errorMessage = "";

    [ObservableProperty]
    private bool rememberMe;

    /// <summary>
    /// Dependencies come from the platform service provider rather than constructor injection, so
    /// the application's services must already be built when this view model is created.
    /// </summary>
    public AuthenticationViewModel()
    {
        this.logger = IPlatformApplication.Current.Services.GetRequiredService<ILoggingBroker<AuthenticationViewModel>>();
        this.navigationBroker = IPlatformApplication.Current.Services.GetRequiredService<INavigationBroker>();
        this.localStorageBroker = IPlatformApplication.Current.Services.GetRequiredService<ILocalStorageBroker>();
        this.localizationService = IPlatformApplication.Current.Services.GetRequiredService<ILocalizationService>();
        this.cloudApiService = IPlatformApplication.Current.Services.GetRequiredService<ICloudApiService>();
        this.authenticationService = IPlatformApplication.Current.Services.GetRequiredService<IAuthenticationService>();

        // This seeds the checkbox from the persisted setting. LoginAsync writes the setting back
        // only after authentication succeeds, so toggling the box without logging in changes
        // nothing stored.
        this.RememberMe = AppSettings.Default.RememberMe;
    }

    [RelayCommand]
    public async Task RetrievedStoredLoginInfoAsync()
    {
        // Stored credentials are loaded only when the persisted setting is on. Null parts become
        // empty strings, which keeps LoginFormIsValid disabled instead of failing on null.
        if (AppSettings.Default.RememberMe)
        {
            (string email, string password) = await this.localStorageBroker.GetStoredLoginInformationAsync();
            this.Email = email ?? string.Empty;
            this.Password = password ?? string.Empty;
        }
    }

    private bool LoginFormIsValid()
    {
        if (string.IsNullOrWhiteSpace(this.Email) || string.IsNullOrWhiteSpace(this.Password))
        {
            return false;
        }

        return this.PasswordIsValid && this.EmailIsValid;
    }

    [RelayCommand(CanExecute = nameof(LoginFormIsValid))]
    public async Task LoginAsync() => await this.TryCatch(async () =>
    {
        // The email is sent as both UserName and Email.
        var cloudAuthentication = new CloudAuthentication()
        {
            Request = new CloudAuthenticationRequest()
            {
                UserName = this.Email,
                Email = this.Email,
                Password = this.Password
            }
        };

        // A failed authentication throws, so none of the steps below run: nothing is saved, no
        // sync happens and there is no navigation. TryCatch then shows the mapped message.
        await this.authenticationService.AuthenticateAsync(cloudAuthentication);

        AppSettings.Default.RememberMe = this.RememberMe;

        if (this.RememberMe)
        {
            await this.localStorageBroker.StoreLoginInformationAsync(this.Email, this.Password);
        }

        // This call is not guarded, so a sync failure ends the login after the settings were
        // already saved. It reaches the general catch and shows "something_went_wrong".
        await this.cloudApiService.SyncDataAsync();

        // A translation refresh failure is only logged, so the login still goes on to the
        // agreement check and navigation.
        try
        {
            await this.cloudApiService.UpdateTranslationsAsync();
        }
        catch (Exception exception)
        {
            this.logger.LogError(exception);
        }

        var unacceptedAgreements = await this.cloudApiService.GetUnacceptedAgreementsAsync();

        // Even one unaccepted agreement makes TermsAndConditionsPage the new root. Otherwise
        // PeripheralTypeSelectionPage becomes the root.
        if (unacceptedAgreements.Count > 0)
        {
            await this.navigationBroker.NavigateToNewRootAsync(typeof(TermsAndConditionsPage));
        }
        else
        {
            await this.navigationBroker.NavigateToNewRootAsync(typeof(PeripheralTypeSelectionPage));
        }
    });

    [RelayCommand]
    public async Task NavigateToLoginAsync()
    {
        this.localizationService.GetCurrentLanguage();
        await this.navigationBroker.NavigateToNewRootAsync(typeof(AuthenticationPage));
    }

    [RelayCommand]
    public async Task NavigateToChangeLanguageAsync() => await this.navigationBroker.NavigateToAsync(typeof(ChangeLanguagePage));

    [RelayCommand]
    public async Task NavigateToSignUpAsync() =>
        await this.navigationBroker.NavigateToExternalBrowserUriAsync($"{AppSettings.Default.CloudUrl}/Identity/Account/Register?app=Logic&lang={this.localizationService.GetCurrentLanguage().Id}");

    [RelayCommand]
    public async Task NavigateToForgotPasswordAsync() =>
        await this.navigationBroker.NavigateToExternalBrowserUriAsync($"{AppSettings.Default.CloudUrl}/Identity/Account/ForgotPassword?app=Logic&lang={this.localizationService.GetCurrentLanguage().Id}");

    [RelayCommand]
    public async Task NavigateToDalrerenGlobalAsync() => await this.navigationBroker.NavigateToExternalBrowserUriAsync("https://company.example/global");

    /// <summary>
    /// Catch order matters here. The filtered clauses match on specific inner exception types
    /// first, then any other AuthenticationServiceException, then any exception at all. Moving a
    /// broader clause above them would hide the specific messages.
    /// </summary>
    private async Task TryCatch(ReturningNothingFunction returningNothingFunction)
    {
        try
        {
            await returningNothingFunction();
        }
        catch (AuthenticationServiceException exception) when (exception.InnerException is Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions.InvalidEmailOrPasswordException)
        {
            LogAndRenderDependencyError(exception.InnerException, "invalid_email_or_password");
        }
        catch (AuthenticationServiceException exception) when (exception.InnerException is Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions.EmailNotConfirmedException)
        {
            LogAndRenderDependencyError(exception.InnerException, "email_not_confirmed");
        }
        catch (AuthenticationServiceException exception) when (exception.InnerException is Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions.UserLockedOutException)
        {
            LogAndRenderDependencyError(exception.InnerException, "user_locked_out");
        }
        catch (AuthenticationServiceException exception) when (exception.InnerException is Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions.InsufficientPermissionsException)
        {
            LogAndRenderDependencyError(exception.InnerException, "access_restricted");
        }
        catch (AuthenticationServiceException exception)
        {
            LogAndRenderDependencyError(exception, "invalid_email_or_password");
        }
        catch (Exception exception)
        {
            LogAndRenderDependencyError(exception);
        }
    }

    /// <summary>
    /// The exception is logged, the key is resolved through the localization service, and the
    /// result is assigned to ErrorMessage. When no key is given, "something_went_wrong" is used.
    /// </summary>
    private void LogAndRenderDependencyError(Exception exception, string localizedExceptionMessage = "something_went_wrong")
    {
        this.logger.LogError(exception);
        
        localizedExceptionMessage = this.localizationService.GetLocalizedString(localizedExceptionMessage);

        this.ErrorMessage = localizedExceptionMessage;
    }

    private delegate Task ReturningNothingFunction();
}

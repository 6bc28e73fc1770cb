/*
 * Drives a page that offers firmware update and reboot operations for a discovered peripheral,
 * runs the chosen one, and then moves on to validation or completion. FetchLatestFirmwareAsync
 * loads the latest release and any limited release from a remembered code, checks the battery and
 * minimum version when an update is needed, and rebuilds the operation list through
 * UpdateOperations. FetchFirmwareReleaseAsync does the same for a code typed into a popup.
 * StartOperationAsync runs the selected operation's collection, posts progress on the main thread,
 * and records each outcome in the shared FieldUpdateTestGroup instance. The release fields are
 * shared state: the order of operations in the list is matched against
 * otherAvailableFirmwareReleases to choose which release is passed on when navigating.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Brokers.Activities;
using PelteMex.Brokers.EventMessages;
using PelteMex.Brokers.Navigations;
using PelteMex.Models.Services.Views.Peripherals.Exceptions;
using PelteMex.Services.ConfigurationServices;
using PelteMex.Services.Foundations.CloudApis;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Services.Views.Peripherals;
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Utils;
using PelteMex.Views.Pages;
using System.Collections.ObjectModel;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Models;

namespace PelteMex.ViewModels;

[QueryProperty(nameof(PeripheralType), "peripheralType")]
[QueryProperty(nameof(DiscoveredPeripheralView), "peripheral")]
public partial class PeripheralOperationViewModel : ObservableObject
{
    private readonly ILoggingBroker<PeripheralOperationViewModel> logger;
    private readonly IActivityBroker activityBroker;
    private readonly IEventMessageBroker eventMessageBroker;
    private readonly INavigationBroker navigationBroker;
    private readonly IConfigurationService configurationService;
    private readonly ILocalizationService localizationService;
    private readonly IPeripheralViewService peripheralViewService;
    private readonly ICloudApiService cloudApiService;
    /// <summary>
    /// Release returned by the last FetchLatestFirmwareAsync; when it is null or has no firmwares,
    /// FirmwareNeedsUpdate reports false.
    /// </summary>
    private FirmwareRelease? latestFirmwareRelease;
    /// <summary>
    /// Limited releases fetched from a release code. Both fetch paths assign either an empty list
    /// or a single entry. These releases occupy the first positions of PeripheralOperations, and
    /// StartOperationAsync relies on that order to map an operation index back to a release.
    /// </summary>
    private List<FirmwareRelease> otherAvailableFirmwareReleases = [];
    /// <summary>
    /// Set only after a validatable operation succeeds; navigation falls back to
    /// latestFirmwareRelease while it is null.
    /// </summary>
    private FirmwareRelease? installedFirmwareRelease;
    
    [ObservableProperty]
    private PeripheralView? discoveredPeripheralView;

    [ObservableProperty]
    private PeripheralType peripheralType;

    [ObservableProperty]
    private ObservableCollection<PeripheralOperationView> peripheralOperations = [];

    /// <summary>
    /// Changing the selection re-evaluates StartOperationCommand, whose CanExecute is
    /// OperationSelected.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(StartOperationCommand))]
    private PeripheralOperationView? selectedPeripheralOperation;

    [ObservableProperty]
    private double operationProgress;

    [ObservableProperty]
    private string? inProgressMessage;

    [ObservableProperty]
    private string? completedTitle;

    [ObservableProperty]
    private string? completedMessage;

    [ObservableProperty]
    private string? errorTitle;

    [ObservableProperty]
    private string? errorMessage;

    [ObservableProperty]
    private string? latestFirmwareVersion;

    [ObservableProperty]
    private bool isFetchingLatestFirmware;

    [ObservableProperty]
    private bool firmwareVersionNotSupported;

    [ObservableProperty]
    private string? minimumSupportedFirmwareVersion;

    [ObservableProperty]
    private string? firmwareReleaseCode;

    [ObservableProperty]
    private string? firmwareReleaseCodeInputErrorMessage;

    [ObservableProperty]
    private bool firmwareReleaseCodePopupIsOpen;

    [ObservableProperty]
    private bool batteryTooLow;

    [ObservableProperty]
    private int minimumBatteryLevel;

    /// <summary>
    /// Re-evaluates NavigateBackCommand, so back navigation is disabled for as long as this flag is
    /// true.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NavigateBackCommand))]
    private bool isOperating;
    
    [ObservableProperty]
    private bool operationFailed;

    /// <summary>
    /// Either this flag or skipOperationAndValidation enables
    /// NavigateToPeripheralValidationPageCommand through OperationCompleted.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NavigateToPeripheralValidationPageCommand))]
    private bool operationReadyForValidation;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NavigateToPeripheralValidationPageCommand))]
    private bool skipOperationAndValidation;

    public PeripheralOperationViewModel()
    {
        // Each dependency is resolved from the current MAUI application's service provider;
        // GetRequiredService throws if a service is not registered.
        logger = IPlatformApplication.Current!.Services.GetRequiredService<ILoggingBroker<PeripheralOperationViewModel>>();
        navigationBroker = IPlatformApplication.Current!.Services.GetRequiredService<INavigationBroker>();
        eventMessageBroker = IPlatformApplication.Current!.Services.GetRequiredService<IEventMessageBroker>();
        activityBroker = IPlatformApplication.Current!.Services.GetRequiredService<IActivityBroker>();
        localizationService = IPlatformApplication.Current!.Services.GetRequiredService<ILocalizationService>();
        configurationService = IPlatformApplication.Current!.Services.GetRequiredService<IConfigurationService>();
        cloudApiService = IPlatformApplication.Current!.Services.GetRequiredService<ICloudApiService>();
        peripheralViewService = IPlatformApplication.Current!.Services.GetRequiredService<IPeripheralViewService>();
        // The handler dereferences DiscoveredPeripheralView, so it expects the query property to
        // be set before an app-mode event arrives.
        eventMessageBroker.RegisterFirmwareAppModeEventHandler(this, HandleDeviceAppModeChangedEvent);
    }

    /// <summary>
    /// Parses the revision name reported by the device. FirmwareVersion changes only for MainApp
    /// firmware, while the current revision and AppInfo change for any type, so a later
    /// UpdateOperations reads the new mode from AppInfo.
    /// </summary>
    private void HandleDeviceAppModeChangedEvent(string firmwareRevision)
    {
        var firmware = Dalreren.Sysanex.Common.Models.Firmware.FromName(firmwareRevision);
        if (firmware.Type == Dalreren.Sysanex.Common.Models.Firmware.FirmwareType.MainApp)
        {
            DiscoveredPeripheralView!.FirmwareVersion = firmware.VersionString;
        }
        DiscoveredPeripheralView!.CurrentFirmwareRevision = firmwareRevision;
        DiscoveredPeripheralView.AppInfo = PeripheralType.AsConstantsDeviceAppInfo(firmwareRevision);
    }

    /// <summary>
    /// Reads the battery level from the device and compares it with the configured minimum for this
    /// peripheral type. For example, level 25 with minimum 30 sets BatteryTooLow; level 30 with
    /// minimum 30 does not.
    /// </summary>
    private async Task CheckBatteryLevelAsync()
    {
        var configuration = configurationService.GetConfiguration();

        var batteryLevel = await peripheralViewService.GetBatteryLevelAsync(DiscoveredPeripheralView!);
        
        MinimumBatteryLevel = configuration.GetMinimumBatteryLevel(PeripheralType);
        DiscoveredPeripheralView!.BatteryPercentage = batteryLevel;
        
        BatteryTooLow = batteryLevel < MinimumBatteryLevel;
    }
    
    /// <summary>
    /// Checks, in order: settings forcing the update, any loaded limited release, or a device
    /// firmware whose type matches a latest firmware but whose version differs. For example, device
    /// MainApp 1.2.0 against latest MainApp 1.3.0 returns true. Device firmware types with no
    /// counterpart in the latest release are ignored.
    /// </summary>
    private bool FirmwareNeedsUpdate()
    {
        if (latestFirmwareRelease == null || latestFirmwareRelease.Firmwares.Count == 0)
        {
            return false;
        }

        return AppSettings.Default.ForceUpdate || otherAvailableFirmwareReleases.Count > 0 || DiscoveredPeripheralView!.Firmwares.Any(firmware =>
            latestFirmwareRelease.Firmwares.Any(latestFirmware =>
                firmware.Type == latestFirmware.Type && firmware.Version != latestFirmware.Version));
    }

    private void UpdateOperations()
    {
        // Clearing the selection first disables StartOperationCommand until the user picks an
        // entry from the rebuilt list.
        SelectedPeripheralOperation = null;
        PeripheralOperations.Clear();
        
        // The mode comes from AppInfo, which HandleDeviceAppModeChangedEvent replaces when the
        // device switches mode.
        var currentPeripheralMode = PeripheralAppModeExtensions.FromConstantString(DiscoveredPeripheralView!.AppInfo!.DeviceAppModeName);
        
        // Update operations are offered only in Main or Unknown mode. Limited releases come first
        // and the latest release is last, flagged true. Any mode other than Main also gets a reboot
        // into Main.
        if (currentPeripheralMode is PeripheralAppMode.Main or PeripheralAppMode.Unknown)
        {
            foreach (var otherAvailableFirmwareRelease in otherAvailableFirmwareReleases)
            {
                PeripheralOperations.Add(peripheralViewService.GetUpdateFirmwareOperationView(DiscoveredPeripheralView, otherAvailableFirmwareRelease, false));
            }
            PeripheralOperations.Add(peripheralViewService.GetUpdateFirmwareOperationView(DiscoveredPeripheralView, latestFirmwareRelease!, true));
        }

        if (currentPeripheralMode != PeripheralAppMode.Main)
        {
            PeripheralOperations.Add(peripheralViewService.GetRebootOperationView(PeripheralAppMode.Main));
        }

        // Reset on every rebuild so the flag reflects only the currently loaded releases.
        SkipOperationAndValidation = false;
        
        // With nothing to install, both test entries are marked skipped, and the skip flag enables
        // navigation straight to the completion path. The early return also skips the battery and
        // version disabling below.
        if (!FirmwareNeedsUpdate() && otherAvailableFirmwareReleases.Count == 0)
        {
            FieldUpdateTestGroup.Instance.SkipTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest, DiscoveredPeripheralView!.Id);
            FieldUpdateTestGroup.Instance.SkipTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest, DiscoveredPeripheralView!.Id);
            SkipOperationAndValidation = true;
            return;
        }

        // Low battery only blocks in Main mode, so the reboot stays usable elsewhere. Only
        // validatable operations are disabled, and they stay listed.
        if ((BatteryTooLow && currentPeripheralMode == PeripheralAppMode.Main) ||
            FirmwareVersionNotSupported)
        {
            foreach (var operation in PeripheralOperations.Where(op => op.Validatable))
            {
                operation.Disabled = true;
            }
        }
    }
    
    /// <summary>
    /// Clears the remembered code and limited releases, then rebuilds the list before fetching, so
    /// a blank or failing code leaves only the latest-release operations. A blank code just closes
    /// the popup. Any failure, including the type or id mismatch thrown below, shows the localized
    /// "invalid_code" message and leaves the popup open.
    /// </summary>
    [RelayCommand]
    public async Task FetchFirmwareReleaseAsync()
    {
        try
        {
            FirmwareReleaseCodeInputErrorMessage = null;
            
            
            AppSettings.SetLastFirmwareReleaseCode(PeripheralType, string.Empty);
            otherAvailableFirmwareReleases = [];
            UpdateOperations();
            
            if (string.IsNullOrWhiteSpace(FirmwareReleaseCode))
            {
                FirmwareReleaseCodePopupIsOpen = false;
                return;
            }

            var firmwareRelease = await peripheralViewService.GetFirmwareReleaseAsync(FirmwareReleaseCode);

            // The limited release must be for this page's peripheral type and must differ from the
            // latest release, otherwise it would duplicate the latest update entry.
            if (firmwareRelease.PeripheralType != PeripheralType ||
                firmwareRelease.Id == latestFirmwareRelease?.Id)
            {
                throw new Exception("Limited firmware release has invalid peripheral type or same id as latest firmware release");
            }

            otherAvailableFirmwareReleases = [firmwareRelease];
            // The code is remembered only after the release has passed the checks above.
            AppSettings.SetLastFirmwareReleaseCode(PeripheralType, FirmwareReleaseCode);
            UpdateOperations();
            
            FirmwareReleaseCodePopupIsOpen = false;
        }
        catch (Exception exception)
        {
            logger.LogError(exception);
            FirmwareReleaseCodeInputErrorMessage = localizationService.GetLocalizedString("invalid_code");
        }
    }

    /// <summary>
    /// Loads the latest release first, then tries the remembered limited code. Any error in the
    /// inner block only clears FirmwareReleaseCode, so the latest release still loads. Errors
    /// outside it surface through ErrorMessage.
    /// </summary>
    [RelayCommand]
    public async Task FetchLatestFirmwareAsync()
    {
        try
        {
            IsFetchingLatestFirmware = true;
            ErrorMessage = null;
            FirmwareReleaseCode = AppSettings.GetLastFirmwareReleaseCode(PeripheralType);
            latestFirmwareRelease = await peripheralViewService.GetLatestFirmwareReleaseAsync(DiscoveredPeripheralView!);

            try
            {
                if (FirmwareReleaseCode != null)
                {
                    var firmwareRelease = await peripheralViewService.GetFirmwareReleaseAsync(FirmwareReleaseCode);

                    // Only the id is compared here; a code matching the latest release is
                    // forgotten so it is not tried again on the next load.
                    if (firmwareRelease.Id == latestFirmwareRelease?.Id)
                    {
                        AppSettings.SetLastFirmwareReleaseCode(PeripheralType, string.Empty);
                        throw new Exception("Limited firmware release has invalid peripheral type or same id as latest firmware release");
                    }
                    
                    otherAvailableFirmwareReleases = [firmwareRelease];
                }
            }
            catch (Exception)
            {
                FirmwareReleaseCode = null;
            }
    
            LatestFirmwareVersion = latestFirmwareRelease?.Version;
            
            // Battery and version checks run only when an update is needed; otherwise
            // BatteryTooLow and FirmwareVersionNotSupported keep their previous values.
            if (FirmwareNeedsUpdate())
            {
                await CheckBatteryLevelAsync();

                var (minimumVersionString, minimumVersionInt) = PeripheralType.SupportedMinimumVersion();
                // Dots are removed and the rest is parsed as an integer, so "1.1.9" becomes 119.
                // With a minimum integer of 120, FirmwareVersionNotSupported becomes true. A
                // version string containing non-digit characters would make int.Parse throw into
                // the outer catch.
                var currentVersion = int.Parse(DiscoveredPeripheralView!.FirmwareVersion!.Replace(".", ""));

                MinimumSupportedFirmwareVersion = minimumVersionString;
                FirmwareVersionNotSupported = minimumVersionInt > currentVersion;
            }

            UpdateOperations();
            
            IsFetchingLatestFirmware = false;
        }
        catch (Exception exception)
        {
            logger.LogError(exception);
            ErrorMessage = exception.Message;
        }
    }

    private bool OperationSelected()
    {
        return SelectedPeripheralOperation != null;
    }

    [RelayCommand(CanExecute = nameof(OperationSelected))]
    public async Task StartOperationAsync()
    {
        // The activity is disposed when the method returns, on any path.
        using var activity = activityBroker.StartActivity(nameof(PeripheralOperationViewModel), nameof(StartOperationAsync));

        // Starts the update test and records the current version before anything runs, so failure
        // paths below can mark the same test as failed.
        FieldUpdateTestGroup.Instance.StartTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest, DiscoveredPeripheralView!.Id);
        FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest, "old_firmware_version", DiscoveredPeripheralView!.FirmwareVersion);
        
        // Messages are copied from the selection because later steps read these properties rather
        // than the operation itself.
        OperationProgress = 0;
        InProgressMessage = SelectedPeripheralOperation!.InProgressMessage;
        CompletedTitle = SelectedPeripheralOperation.CompletedTitle;
        CompletedMessage = SelectedPeripheralOperation.CompletedMessage;
        IsOperating = true;
    
        try
        {
            // ProgressChanged receives progress and message updates from the service while the
            // collection runs.
            await peripheralViewService.RunOperationCollectionAsync(
                DiscoveredPeripheralView!,
                SelectedPeripheralOperation.OperationCollection,
                ProgressChanged
            );

            // After a validatable success IsOperating stays true, which keeps back navigation
            // disabled while the ready flag enables validation navigation.
            if (SelectedPeripheralOperation.Validatable)
            {
                OperationReadyForValidation = true;
                FieldUpdateTestGroup.Instance.CompleteTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest, DiscoveredPeripheralView!.Id);
                // Limited releases come first in the list, so an index below their count selects
                // that release. For example, with one limited release, index 0 maps to it and
                // index 1, the latest entry, falls back to latestFirmwareRelease.
                var operationIndex = PeripheralOperations.IndexOf(SelectedPeripheralOperation);
                installedFirmwareRelease = operationIndex >= 0 && operationIndex < otherAvailableFirmwareReleases.Count
                    ? otherAvailableFirmwareReleases[operationIndex]
                    : latestFirmwareRelease;
                FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest, "new_firmware_version", installedFirmwareRelease!.Version); 
                return;
            }
            
            // For a non-validatable operation, such as a reboot, the battery and list are
            // refreshed, and after a one-second pause the page returns to idle. The test results
            // are cleared and the test reset so a later update starts from scratch.
            await CheckBatteryLevelAsync();

            UpdateOperations();
            
            await Task.Delay(1000);
            IsOperating = false;
            FieldUpdateTestGroup.Instance.ClearResultsFromTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest);
            FieldUpdateTestGroup.Instance.ResetTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest, DiscoveredPeripheralView!.Id);
        }
        catch (BatteryTooLowException batteryTooLowException)
        {
            logger.LogError(batteryTooLowException);
            ErrorMessage = string.Format(localizationService.GetLocalizedString(batteryTooLowException.TranslationTerm), batteryTooLowException.BatteryLevel);
            ErrorTitle = SelectedPeripheralOperation.ErrorTitle;
            // IsOperating stays true on failure; RetryOperationAsync or CancelOperation clears
            // OperationFailed.
            OperationFailed = true;
            FieldUpdateTestGroup.Instance.FailTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest, DiscoveredPeripheralView!.Id);
        }
        catch (Exception exception)
        {
            logger.LogError(exception);
            ErrorMessage = SelectedPeripheralOperation.ErrorMessage;
            ErrorTitle = SelectedPeripheralOperation.ErrorTitle;
            OperationFailed = true;
            FieldUpdateTestGroup.Instance.FailTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest, DiscoveredPeripheralView!.Id);
        }
    }

    /// <summary>
    /// Posts updates to the main thread because these properties are bound to the UI, and the
    /// service decides which thread invokes the callback.
    /// </summary>
    private void ProgressChanged(double currentProgress, string msg)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            logger.LogDebug($"{msg}: {currentProgress}");
            OperationProgress = currentProgress;
            InProgressMessage = msg;
        });
    }

    [RelayCommand]
    public async Task RetryOperationAsync()
    {
        // The failure flag is cleared first; StartOperationAsync then resets progress, reuses the
        // same selection and starts the test again.
        OperationFailed = false;
        await StartOperationAsync();
    }

    [RelayCommand]
    public void CancelOperation()
    {
        // Rebuilding the list also clears the selection, so the user must choose again.
        UpdateOperations();
        OperationFailed = false;
        IsOperating = false;
    }
    
    private bool NotOperating()
    {
        return !IsOperating;
    }

    [RelayCommand(CanExecute = nameof(NotOperating))]
    public async Task NavigateBackAsync()
    {
        await navigationBroker.NavigateBackAsync();
    }
    
    private bool OperationCompleted()
    {
        return OperationReadyForValidation || SkipOperationAndValidation;
    }
    
    /// <summary>
    /// The release passed on falls back to latestFirmwareRelease when no validatable operation ran,
    /// as on the skip path.
    /// </summary>
    [RelayCommand(CanExecute = nameof(OperationCompleted))]
    public async Task NavigateToPeripheralValidationPageAsync()
    {
        IDictionary<string, object> parameters = new Dictionary<string, object>
        {
            ["peripheralType"] = PeripheralType,
            ["peripheral"] = DiscoveredPeripheralView!,
            ["firmwareRelease"] = installedFirmwareRelease ?? latestFirmwareRelease!
        };

        // The skip path finishes everything here: it saves test results, disconnects the
        // peripheral and syncs with the cloud, then goes to CompletionPage instead of validation.
        if (SkipOperationAndValidation)
        {
            await FieldUpdateTestGroup.Instance.SaveResultsAsync().ConfigureAwait(false);
            await peripheralViewService.DisconnectPeripheralViewAsync(DiscoveredPeripheralView!).ConfigureAwait(false);
            try
            {
                // A sync failure is only logged, so completion is still reached when the cloud
                // call fails.
                await cloudApiService.SyncDataAsync().ConfigureAwait(false);
            }
            catch (Exception exception) 
            {
                logger.LogError(exception);
            }
            await navigationBroker.NavigateToAsync(typeof(CompletionPage), parameters);
            return;
        }
        
        await navigationBroker.NavigateToAsync(typeof(PeripheralValidationPage), parameters);
    }
}

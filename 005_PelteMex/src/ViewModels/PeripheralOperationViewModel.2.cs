/*
 * Drives the page that brings a discovered peripheral's firmware up to date. It fetches the latest
 * firmware release, decides whether an update is needed and whether battery level and current
 * version allow it, and fills PeripheralOperations with either an update operation or a reboot
 * into firmware mode. The chosen operation runs through the peripheral view service with progress
 * pushed to bound properties, and each step is recorded in the shared FieldUpdateTestGroup.
 * Navigation then goes to the validation page after an update, or straight to the completion page
 * when nothing had to be done. The "peripheral" and "peripheralType" query values must be set
 * before any command runs, because every method reads DiscoveredPeripheralView and PeripheralType.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Models;
using PelteMex.Brokers.Activities;
using PelteMex.Brokers.EventMessages;
using PelteMex.Brokers.Navigations;
using PelteMex.Services.ConfigurationServices;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Services.Views.Peripherals;
using PelteMex.Utils;
using PelteMex.Views.Pages;
using PeripheralView = PelteMex.Models.Services.Views.Peripherals.PeripheralView;
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Models.Services.Views.Peripherals.Exceptions;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PeripheralOperationView = PelteMex.Models.Services.Views.Peripherals.PeripheralOperationView;

namespace PelteMex.ViewModels
{
    [QueryProperty("DiscoveredPeripheralView", "peripheral")]
    [QueryProperty("PeripheralType", "peripheralType")]
    public partial class PeripheralOperationViewModel : ObservableObject
    {
        private readonly ILoggingBroker<PeripheralOperationViewModel> logger;
        private readonly IActivityBroker activityBroker;
        private readonly IEventMessageBroker eventMessageBroker;
        private readonly INavigationBroker navigationBroker;
        private readonly IConfigurationService configurationService;
        private readonly ILocalizationService localizationService;
        private readonly IPeripheralViewService peripheralViewService;
        /// <summary>
        /// Set only by FetchLatestFirmwareAsync and stays null until then. It is read by
        /// FirmwareNeedsUpdate and UpdateOperations, for the new version recorded after an update,
        /// and as the "firmwareRelease" navigation parameter.
        /// </summary>
        private FirmwareRelease latestFirmwareRelease;
        [ObservableProperty] private PeripheralView discoveredPeripheralView;
        [ObservableProperty] private PeripheralType peripheralType;
        /// <summary>
        /// Changing the selection re-evaluates OperationSelected, so the start button is enabled
        /// only while an operation is picked.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(StartOperationCommand))]
        private PeripheralOperationView selectedPeripheralOperation;

        [ObservableProperty] private ObservableCollection<PeripheralOperationView> peripheralOperations = [];

        [ObservableProperty] private double operationProgress;
        [ObservableProperty] private string inProgressMessage;
        [ObservableProperty] private string completedTitle;
        [ObservableProperty] private string completedMessage;

        [ObservableProperty] private string errorTitle;
        [ObservableProperty] private string errorMessage;

        [ObservableProperty] private string latestFirmwareVersion;
        [ObservableProperty] private bool isFetchingLatestFirmware;
        [ObservableProperty] private bool firmwareAlreadyUpToDate;
        [ObservableProperty] private bool firmwareVersionNotSupported;
        [ObservableProperty] private string minimumSupportedFirmwareVersion;

        [ObservableProperty] private bool batteryTooLow;
        [ObservableProperty] private int minimumBatteryLevel;

        /// <summary>
        /// Toggling this re-evaluates NotOperating, which blocks back navigation while an operation
        /// is running.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(NavigateBackCommand))]
        private bool isOperating;

        [ObservableProperty] private bool operationFailed;

        /// <summary>
        /// Either this flag or the one below enables navigation, through OperationCompleted.
        /// </summary>
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(NavigateToPeripheralValidationPageCommand))]
        private bool operationReadyForValidation;
        [ObservableProperty, NotifyCanExecuteChangedFor(nameof(NavigateToPeripheralValidationPageCommand))]
        private bool skipOperationAndValidation;

        public PeripheralOperationViewModel()
        {
            logger = IPlatformApplication.Current.Services.GetRequiredService<ILoggingBroker<PeripheralOperationViewModel>>();
            navigationBroker = IPlatformApplication.Current.Services.GetRequiredService<INavigationBroker>();
            eventMessageBroker = IPlatformApplication.Current.Services.GetRequiredService<IEventMessageBroker>();
            activityBroker = IPlatformApplication.Current.Services.GetRequiredService<IActivityBroker>();
            localizationService = IPlatformApplication.Current.Services.GetRequiredService<ILocalizationService>();
            configurationService = IPlatformApplication.Current.Services.GetRequiredService<IConfigurationService>();
            peripheralViewService = IPlatformApplication.Current.Services.GetRequiredService<IPeripheralViewService>();
            // The peripheral can report a new firmware revision while an operation runs, for
            // example after a reboot into another mode. The handler keeps the view's version and
            // AppInfo current, and UpdateOperations later reads AppInfo.
            eventMessageBroker.RegisterFirmwareAppModeEventHandler(this,
                HandleDeviceAppModeChangedEvent);
        }

        private void HandleDeviceAppModeChangedEvent(string firmwareRevision)
        {
            var firmware = Firmware.FromName(firmwareRevision);
            // FirmwareVersion changes only when the reported revision is an App firmware, while
            // the raw revision and AppInfo always follow the event.
            if (firmware.Type is Firmware.FirmwareType.App)
            {
                DiscoveredPeripheralView.FirmwareVersion = firmware.VersionString;
            }

            DiscoveredPeripheralView.CurrentFirmwareRevision = firmwareRevision;
            DiscoveredPeripheralView.AppInfo = PeripheralType.AsConstantsDeviceAppInfo(firmwareRevision);
        }

        /// <summary>
        /// Reads the live battery level and the configured minimum for this peripheral type. The
        /// comparison is strict: with a minimum of 30, a reading of 30 passes and 29 sets
        /// BatteryTooLow.
        /// </summary>
        private async Task CheckBatteryLevelAsync()
        {
            var config = configurationService.GetConfiguration();
            var batteryLevel =
                await peripheralViewService.GetBatteryLevelAsync(DiscoveredPeripheralView);
            MinimumBatteryLevel = config.GetMinimumBatteryLevel(PeripheralType);

            DiscoveredPeripheralView.BatteryPercentage = batteryLevel;
            BatteryTooLow = batteryLevel < MinimumBatteryLevel;
        }

        private bool FirmwareNeedsUpdate()
        {
            // A missing or empty release counts as "no update needed", so the page treats the
            // firmware as up to date.
            if (latestFirmwareRelease is null || latestFirmwareRelease.Firmwares.Count == 0)
                return false;

            // ForceUpdate overrides the comparison. Otherwise an update is needed when any
            // installed firmware is older than a latest firmware of the same Type. For example,
            // App 1.0 installed against App 1.1 in the release gives true. A type with no match in
            // the release is ignored.
            return AppSettings.Default.ForceUpdate ||
                   DiscoveredPeripheralView
                       .Firmwares
                       .Any(firmware =>
                           latestFirmwareRelease.Firmwares.Any(latestFirmware =>
                               firmware.Type == latestFirmware.Type &&
                               firmware.Version < latestFirmware.Version));
        }

        private void UpdateOperations()
        {
            // Clearing the selection first disables StartOperationCommand until the user picks
            // from the rebuilt list.
            SelectedPeripheralOperation = null;
            PeripheralOperations.Clear();
            // In firmware mode the update operation can be offered directly. In any other mode the
            // only choice is a reboot into firmware mode, after which this list is rebuilt.
            if (DiscoveredPeripheralView.AppInfo.DeviceAppModeName.FromConstantString() ==
                PeripheralAppMode.Firmware)
            {
                PeripheralOperations.Add(
                    peripheralViewService.GetUpdateFirmwareOperationView(DiscoveredPeripheralView,
                        latestFirmwareRelease,
                        FirmwareAlreadyUpToDate));
            }
            else
            {
                PeripheralOperations.Add(peripheralViewService.GetRebootOperationView(PeripheralAppMode.Firmware));
            }

            // With nothing to update, both tests are marked skipped and SkipOperationAndValidation
            // enables a direct jump to the completion page.
            if (FirmwareAlreadyUpToDate)
            {
                FieldUpdateTestGroup.Instance.SkipTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest,
                    DiscoveredPeripheralView.Id);
                FieldUpdateTestGroup.Instance.SkipTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest,
                    DiscoveredPeripheralView.Id);
                SkipOperationAndValidation = true;
            }
            else if (BatteryTooLow || FirmwareVersionNotSupported)
            {
                // Only validatable operations, meaning the update itself, are disabled when the
                // battery is low or the version is unsupported. A reboot stays available.
                foreach (var p in PeripheralOperations.Where(op => op.Validatable)) { p.Disabled = true; }
            }
        }

        [RelayCommand]
        public async Task FetchLatestFirmwareAsync()
        {
            try
            {
                IsFetchingLatestFirmware = true;
                ErrorMessage = null;
                latestFirmwareRelease = await peripheralViewService.GetLatestFirmwareReleaseAsync(DiscoveredPeripheralView);
                LatestFirmwareVersion = latestFirmwareRelease?.Version;
                // Battery level and minimum supported version are only checked when an update is
                // needed. When it is not, BatteryTooLow and FirmwareVersionNotSupported keep their
                // earlier values.
                FirmwareAlreadyUpToDate = !FirmwareNeedsUpdate();
                if (!FirmwareAlreadyUpToDate)
                {
                    await CheckBatteryLevelAsync();
                    var (minimumSupportedFirmwareVersion, minimumSupportedFirmwareNumber) =
                        PeripheralType.SupportedMinimumVersion();
                    // The version is compared component by component with the dotted form from
                    // SupportedMinimumVersion, so "1.10" is newer than "1.9". This throws on a
                    // null or non-numeric version, which the catch below reports as ErrorMessage.
                    var currentFirmwareVersion =
                        DiscoveredPeripheralView.FirmwareVersion;
                    MinimumSupportedFirmwareVersion = minimumSupportedFirmwareVersion;
                    // A positive result means the minimum is newer than the installed version. For
                    // example, minimum "2.1" against current "2.0.5" gives 1 at the second
                    // component, so the version is unsupported.
                    FirmwareVersionNotSupported =
                        CompareVersions(minimumSupportedFirmwareVersion, currentFirmwareVersion) > 0;
                }

                // Rebuilds the operation list from the flags set above, so it has to run after
                // them.
                UpdateOperations();
                IsFetchingLatestFirmware = false;
            }
            catch (Exception e)
            {
                logger.LogError(e);
                // Failures from the fetch, the battery read or the version parse end here and are
                // shown as ErrorMessage.
                ErrorMessage = e.Message;
            }
        }

        /// <summary>
        /// Missing trailing components count as zero, so "1.2" equals "1.2.0". Against "1.2.1",
        /// index 2 compares 0 with 1 and returns -1. The result is the sign of the first differing
        /// component.
        /// </summary>
        private static int CompareVersions(string first, string second)
        {
            var x = first.Split('.').Select(int.Parse).ToArray();
            var y = second.Split('.').Select(int.Parse).ToArray();
            for (var i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                var c = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
                if (c != 0) return c;
            }

            return 0;
        }

        private bool OperationSelected() => SelectedPeripheralOperation is not null;

        [RelayCommand(CanExecute = nameof(OperationSelected))]
        public async Task StartOperationAsync()
        {
            using var activity = activityBroker.StartActivity(nameof(PeripheralOperationViewModel), nameof(StartOperationAsync));
            // The test is started before the run and the pre-update version is recorded, so a
            // failed run still carries the old version.
            FieldUpdateTestGroup.Instance.StartTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest,
                DiscoveredPeripheralView.Id);
            FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest,
                "old_firmware_version", DiscoveredPeripheralView.FirmwareVersion);
            OperationProgress = 0;
            // The texts are copied from the selected operation so the in-progress and completed
            // panels describe the operation that is actually running.
            InProgressMessage = SelectedPeripheralOperation.InProgressMessage;
            CompletedTitle = SelectedPeripheralOperation.CompletedTitle;
            CompletedMessage = SelectedPeripheralOperation.CompletedMessage;
            IsOperating = true;
            try
            {
                await peripheralViewService.RunOperationCollectionAsync(DiscoveredPeripheralView,
                    SelectedPeripheralOperation.OperationCollection, ProgressChanged);

                // A validatable operation stops here with IsOperating still true. From this point
                // the only way forward is NavigateToPeripheralValidationPageCommand.
                if (SelectedPeripheralOperation.Validatable)
                {
                    OperationReadyForValidation = true;
                    FieldUpdateTestGroup.Instance.CompleteTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest,
                        DiscoveredPeripheralView.Id);
                    FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest,
                        "new_firmware_version", latestFirmwareRelease.Version);
                }
                else
                {
                    // After a non-validatable step such as a reboot, the battery is read again and
                    // the list rebuilt, so the new mode's update operation appears. The test's
                    // results are cleared and the test reset, so the following update starts from
                    // a clean record.
                    await CheckBatteryLevelAsync();
                    UpdateOperations();
                    // Keeps the completed state on screen for a second before IsOperating drops.
                    await Task.Delay(1000);
                    IsOperating = false;
                    FieldUpdateTestGroup.Instance.ClearResultsFromTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest);
                    FieldUpdateTestGroup.Instance.ResetTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest,
                        DiscoveredPeripheralView.Id);
                }
            }
            catch (BatteryTooLowException e)
            {
                logger.LogError(e);
                // The localized text for the exception's term is formatted with the reported
                // battery level, so the user sees the actual percentage.
                ErrorMessage = string.Format(localizationService.GetLocalizedString(e.TranslationTerm), e.BatteryLevel);
                ErrorTitle = SelectedPeripheralOperation.ErrorTitle;
                OperationFailed = true;
                FieldUpdateTestGroup.Instance.FailTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest,
                    DiscoveredPeripheralView.Id);
            }
            catch (Exception e)
            {
                logger.LogError(e);
                // Any other failure shows the operation's own generic error text. In both catch
                // blocks IsOperating stays true until Retry or Cancel.
                ErrorMessage = SelectedPeripheralOperation.ErrorMessage;
                ErrorTitle = SelectedPeripheralOperation.ErrorTitle;
                OperationFailed = true;
                FieldUpdateTestGroup.Instance.FailTest(FieldUpdateTestGroup.Instance.UpdatePeripheralTest,
                    DiscoveredPeripheralView.Id);
            }
        }


        private void ProgressChanged(double currentProgress, string msg)
        {
            // The service may report progress off the UI thread, so bound properties are set
            // through the main thread dispatcher.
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
            OperationFailed = false;
            // StartOperationAsync resets progress and texts itself and runs the same selected
            // operation again.
            await StartOperationAsync();
        }

        [RelayCommand]
        public void CancelOperation()
        {
            // Rebuilding the list also clears the selection, so the user has to choose again after
            // cancelling.
            UpdateOperations();
            OperationFailed = false;
            IsOperating = false;
        }

        private bool NotOperating() => !IsOperating;

        [RelayCommand(CanExecute = nameof(NotOperating))]
        public async Task NavigateBackAsync() => await navigationBroker.NavigateBackAsync();

        private bool OperationCompleted() => OperationReadyForValidation || SkipOperationAndValidation;

        [RelayCommand(CanExecute = nameof(OperationCompleted))]
        public async Task NavigateToPeripheralValidationPageAsync()
        {
            // The keys match the query names this page itself takes, plus the fetched release.
            var parameters = new Dictionary<string, object>
            {
                { "peripheralType", PeripheralType },
                { "peripheral", DiscoveredPeripheralView },
                { "firmwareRelease", latestFirmwareRelease }
            };
            
            if (SkipOperationAndValidation)
            {
                // On the skip path no validation page follows, so the test results are saved here
                // before the completion page opens.
                await FieldUpdateTestGroup.Instance.SaveResultsAsync().ConfigureAwait(false);
                await navigationBroker.NavigateToAsync(typeof(CompletionPage), parameters);
            }
            else
            {
                await navigationBroker.NavigateToAsync(typeof(PeripheralValidationPage), parameters);
            }
        }
    }
}

/*
 * Drives a screen that finds one peripheral by serial number and PIN, connects to it and builds a
 * PeripheralView for the next page. FindPeripheralAsync clears earlier results, sets IsScanning
 * and starts a scan filtered by the serial number. Each peripheral the scan reports is stored in
 * scannedPeripheral. When the scan completes, CompleteScanAsync connects, reads firmware, version
 * report and battery, builds DiscoveredPeripheralView, and stores the peripheral through the view
 * service. IsScanning and DiscoveredPeripheralView decide which commands can run, and going back
 * disconnects any peripheral that is still connected.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using PelteMex.Brokers.Activities;
using PelteMex.Brokers.Navigations;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Services.Views.Peripherals;
using PelteMex.Utils;
using PelteMex.Views.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace PelteMex.ViewModels
{
    [QueryProperty(nameof(PeripheralType), "peripheralType")]
    [QueryProperty(nameof(DiscoveredPeripheralView), "peripheral")]
    public partial class PeripheralConnectionViewModel : ObservableObject
    {
        private readonly ILoggingBroker<PeripheralConnectionViewModel> logger;
        private readonly INavigationBroker navigationBroker;
        private readonly IActivityBroker activityBroker;
        private readonly IPeripheralAdapterBroker peripheralAdapterBroker;
        private readonly IPeripheralViewService peripheralViewService;
        private readonly ILocalizationService localizationService;
        /// <summary>
        /// Holds the peripheral most recently reported by the current scan, with later reports
        /// replacing earlier ones; it stays null when nothing was found, which CompleteScanAsync
        /// treats as "device not found".
        /// </summary>
        private Peripheral scannedPeripheral;

        [ObservableProperty]
        private PeripheralType peripheralType;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(NavigateToPeripheralOperationPageCommand))]
        private PeripheralView discoveredPeripheralView;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(FindPeripheralCommand))]
        private string serialNumber;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(FindPeripheralCommand))]
        private string pinCode;

        /// <summary>
        /// Changing the generated IsScanning property re-evaluates all three commands, so find,
        /// back and forward are all blocked while a scan or connection is running.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(FindPeripheralCommand))]
        [NotifyCanExecuteChangedFor(nameof(NavigateBackCommand))]
        [NotifyCanExecuteChangedFor(nameof(NavigateToPeripheralOperationPageCommand))]
        public bool isScanning;

        [ObservableProperty]
        public string findPeripheralMessage;

        [ObservableProperty]
        public string errorMessage;

        /// <summary>
        /// Each dependency is resolved from the running application's service container, which must
        /// already be built when this view model is created.
        /// </summary>
        public PeripheralConnectionViewModel()
        {
            this.peripheralAdapterBroker = IPlatformApplication.Current!.Services.GetRequiredService<IPeripheralAdapterBroker>();
            this.activityBroker = IPlatformApplication.Current!.Services.GetRequiredService<IActivityBroker>();
            this.logger = IPlatformApplication.Current!.Services.GetRequiredService<ILoggingBroker<PeripheralConnectionViewModel>>();
            this.navigationBroker = IPlatformApplication.Current!.Services.GetRequiredService<INavigationBroker>();
            this.peripheralViewService = IPlatformApplication.Current!.Services.GetRequiredService<IPeripheralViewService>();
            this.localizationService = IPlatformApplication.Current!.Services.GetRequiredService<ILocalizationService>();

            // Starts empty so the bound status text shows nothing before the first search.
            this.FindPeripheralMessage = string.Empty;
        }

        /// <summary>
        /// Enabled only when idle, the serial passes the type's own check, and the PIN is exactly
        /// six characters; for example a PIN of "12345" or a null PIN gives false, because
        /// null?.Length is null and null == 6 is false.
        /// </summary>
        private bool CanFindPeripheral() => !this.IsScanning && PeripheralType.IsValidSerial(this.SerialNumber) && this.PinCode?.Length == 6;

        [RelayCommand(CanExecute = nameof(CanFindPeripheral))]
        public Task FindPeripheralAsync()
        {
            // This activity covers only the synchronous setup; the scan results arrive after the
            // method returns, so CompleteScanAsync opens its own activity.
            using (activityBroker.StartActivity(
                serviceName: nameof(PeripheralConnectionViewModel),
                methodName: nameof(FindPeripheralAsync)))
            {
            //Remove HF to test for entering just serial number
            SerialNumber = SerialNumber.Replace("HF", "");

            FieldUpdateTestGroup.Instance.StartTest(
                    FieldUpdateTestGroup.Instance.FindPeripheralTest,
                    SerialNumber
                );

            // Clearing the old error, peripheral and view keeps an earlier search from leaking
            // into this one, and a null view disables the forward command.
            this.ErrorMessage = null;
            this.FindPeripheralMessage = string.Format(
                localizationService.GetLocalizedString("scanning_for_device"),
                this.SerialNumber
            );

            this.scannedPeripheral = null;
            this.DiscoveredPeripheralView = null;

            // Set before the scan starts so the commands are disabled for the whole search; only
            // CompleteScanAsync sets it back to false.
            this.IsScanning = true;

            // Stops any scan still running before a new one is started.
            this.peripheralAdapterBroker.StopScan();

            // Each emitted peripheral is recorded, and completion of the sequence triggers the
            // connect-and-read steps.
            this.peripheralAdapterBroker
                .StartScan(this.SerialNumber)
                .Subscribe(
                    peripheral => this.AddDiscoveredPeripheral(peripheral),
                    exception => { },
                    async () => await this.CompleteScanAsync());

            // The command finishes at once, so IsScanning, not the command's own running state, is
            // what blocks repeated searches.
            return Task.CompletedTask;
            }
        }



        private void AddDiscoveredPeripheral(Peripheral incomingPeripheral)
        {
            // Both the bound message and the stored peripheral are updated on the main thread, the
            // same thread CompleteScanAsync reads them on.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                this.FindPeripheralMessage = string.Format(
                    localizationService.GetLocalizedString("found_device"),
                    incomingPeripheral.Id
                );
                this.scannedPeripheral = incomingPeripheral;
            });
        }

        private Task CompleteScanAsync()
        {
            // All completion work runs on the main thread, and the returned task covers the whole
            // async body, including the device calls.
            return MainThread.InvokeOnMainThreadAsync(async () =>
            {
                using var activity = activityBroker.StartActivity(
                    serviceName: nameof(PeripheralConnectionViewModel),
                    methodName: nameof(CompleteScanAsync));

                // An empty scan records a failed test, shows a not-found message with the serial
                // number, and ends the scan state early.
                if (this.scannedPeripheral == null)
                {
                    FieldUpdateTestGroup.Instance.FailTest(
                            FieldUpdateTestGroup.Instance.FindPeripheralTest,
                            this.SerialNumber
                        );

                    this.ErrorMessage = string.Format(
                        localizationService.GetLocalizedString("device_not_found"),
                        this.SerialNumber
                    );
                    this.peripheralAdapterBroker.StopScan();
                    this.IsScanning = false;
                    return;
                }

                try
                {
                    this.FindPeripheralMessage = string.Format(
                        localizationService.GetLocalizedString("connecting_to_device"),
                        this.scannedPeripheral.Id
                    );
                    // The PIN entered by the user is passed in for the connection, and all later
                    // reads use this connected peripheral.
                    await this.peripheralAdapterBroker.ConnectToPeripheralAsync(
                        this.scannedPeripheral,
                        this.PinCode
                    );

                    this.FindPeripheralMessage = localizationService.GetLocalizedString("checking_firmware");
                    var firmwareRevision = await this.peripheralAdapterBroker.GetFirmwareRevisionAsync(
                        this.scannedPeripheral
                    );

                    // The firmware revision string selects the device app info, whose mode name
                    // picks the mode used to request the system version report.
                    var deviceAppInfo = PeripheralType.AsConstantsDeviceAppInfo(
                        firmwareRevision.StringValue);
                    var deviceAppMode = PeripheralAppModeExtensions.FromConstantString(deviceAppInfo.DeviceAppModeName);

                    SmartReport report = await this.peripheralAdapterBroker.GetSystemVersionReportAsync(
                        this.scannedPeripheral,
                        deviceAppMode);

                    int batteryPercentage = await this.peripheralAdapterBroker.ReadBatteryForPeripheralByIdAsync(
                        this.scannedPeripheral.Id
                    );

                    // A missing report key yields null through GetValueOrDefault and ?.ToString,
                    // and that null goes to Firmware.FromName.
                    Firmware mainApp = Firmware.FromName(report.ReportData.GetValueOrDefault("MainAppVersion")?.ToString());
                    Firmware bootloader = Firmware.FromName(report.ReportData.GetValueOrDefault("BootloaderVersion")?.ToString());
                    Firmware diagnostic = Firmware.FromName(report.ReportData.GetValueOrDefault("DiagnosticVersion")?.ToString());
                    Firmware fpga = Firmware.FromName(report.ReportData.GetValueOrDefault("FPGAPatternVersion")?.ToString());

                    // Only the main app firmware is required; the thrown exception goes to the
                    // catch below, which logs it and shows the generic message.
                    if (mainApp == null)
                    {
                        throw new Exception(localizationService.GetLocalizedString("error_reading_firmware"));
                    }

                    // The view uses the peripheral id as its name, and it lists only the firmware
                    // entries that are not null.
                    this.DiscoveredPeripheralView = new PeripheralView
                    {
                        Id = this.scannedPeripheral.Id,
                        Name = this.scannedPeripheral.Id,
                        PinCode = this.PinCode,
                        Type = this.PeripheralType,
                        AppInfo = deviceAppInfo,
                        CurrentFirmwareRevision = firmwareRevision.StringValue,
                        Firmwares = new List<Firmware> { mainApp, bootloader, diagnostic, fpga }.Where(fw => fw != null).ToList(),
                        BatteryPercentage = batteryPercentage,
                        FirmwareVersion = mainApp.VersionString
                    };

                    // The peripheral is stored only after every read has succeeded.
                    await this.peripheralViewService.UpsertPeripheralAsync(this.scannedPeripheral);

                    FieldUpdateTestGroup.Instance.CompleteTest(
                            FieldUpdateTestGroup.Instance.FindPeripheralTest,
                            this.scannedPeripheral.Id
                        );
                }
                catch (Exception exception)
                {
                    // Any failure from connect, reads or storing ends here; if it happens after
                    // the view was built, DiscoveredPeripheralView stays set.
                    FieldUpdateTestGroup.Instance.FailTest(
                            FieldUpdateTestGroup.Instance.FindPeripheralTest,
                            this.SerialNumber
                        );
                    this.logger.LogError(exception);
                    this.ErrorMessage = localizationService.GetLocalizedString("something_went_wrong");
                }

                // Both success and failure reach this point, stopping the scan and clearing
                // IsScanning so the commands are re-evaluated.
                this.peripheralAdapterBroker.StopScan();
                this.IsScanning = false;
            });
        }

        private bool NotScanning() => this.IsScanning is false;

        [RelayCommand(CanExecute = nameof(NotScanning))]
        public async Task NavigateBackAsync()
        {
            // Disconnects only when a peripheral was found and the broker reports it as still
            // connected, then returns to the previous page.
            if (this.scannedPeripheral is not null && this.peripheralAdapterBroker.IsConnected(peripheral: this.scannedPeripheral))
            {
                await this.peripheralAdapterBroker.DisconnectPeripheralAsync(this.scannedPeripheral);
            }

            await this.navigationBroker.NavigateBackAsync();
        }

        /// <summary>
        /// Forward navigation needs a built view and no scan or connection in progress.
        /// </summary>
        private bool PeripheralFound() => this.DiscoveredPeripheralView is not null && this.IsScanning is false;

        [RelayCommand(CanExecute = nameof(PeripheralFound))]
        public async Task NavigateToPeripheralOperationPageAsync()
        {
            // The keys match the query property names this class itself accepts, so the next page
            // receives the type and view under those names.
            IDictionary<string, object> parameters = new Dictionary<string, object>
            {
                ["peripheralType"] = this.PeripheralType,
                ["peripheral"] = this.DiscoveredPeripheralView ?? new PeripheralView()
            };

            await this.navigationBroker.NavigateToAsync(typeof(PeripheralOperationPage), parameters);
        }
    }
}

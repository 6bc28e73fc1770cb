/*
 * Runs a check of a peripheral after an update, for a MAUI page that passes in the peripheral, its
 * type and the expected firmware release as navigation query parameters. ValidateOperationAsync
 * connects to the device or reuses an existing connection. It then compares the reported firmware
 * versions with the release and compares selected variables with the latest stored snapshot. For a
 * power knee it also checks mode variables against the amputation type, raising ValidationProgress
 * after each stage. Each stage writes results into the shared FieldUpdateTestGroup verify test,
 * and any exception marks the run failed. Once progress reaches 100 or a failure is set, the
 * completion command saves results, tries a cloud sync and navigates on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using PelteMex.Brokers.Activities;
using PelteMex.Brokers.Navigations;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Brokers.Storages;
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Services.Foundations.CloudApis;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Utils;
using PelteMex.Views.Pages;

namespace PelteMex.ViewModels;

[QueryProperty(nameof(PeripheralType), "peripheralType")]
[QueryProperty(nameof(DiscoveredPeripheralView), "peripheral")]
[QueryProperty(nameof(LatestFirmwareRelease), "firmwareRelease")]
public partial class PeripheralValidationViewModel : ObservableObject
{
    /// <summary>
    /// These fields are filled once in the parameterless constructor from the application service
    /// provider.
    /// </summary>
    private readonly ILoggingBroker<PeripheralValidationViewModel> logger;
    private readonly INavigationBroker navigationBroker;
    private readonly IStorageBroker storageBroker;
    private readonly IActivityBroker activityBroker;
    private readonly IPeripheralAdapterBroker peripheralAdapterBroker;
    private readonly ICloudApiService cloudApiService;
    private readonly ILocalizationService localizationService;

    /// <summary>
    /// Set from the "peripheral" query parameter. ValidateOperationAsync reads its Id and PinCode,
    /// so it must be set before that command runs.
    /// </summary>
    [ObservableProperty] private PeripheralView discoveredPeripheralView;
    /// <summary>
    /// This query value is the one compared with PowerKnee. The variables to check come from a type
    /// derived from the connected device instead.
    /// </summary>
    [ObservableProperty] private PeripheralType peripheralType;
    /// <summary>
    /// Its Firmwares list decides which firmware types are checked and the minimum version for
    /// each.
    /// </summary>
    [ObservableProperty] private FirmwareRelease latestFirmwareRelease;

    /// <summary>
    /// Holds a percentage from 0 to 100. Each change re-evaluates the completion command, which
    /// needs exactly 100 unless validation failed.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NavigateToCompletionPageCommand))]
    private double validationProgress = 0;

    [ObservableProperty] private string inProgressMessage;
    [ObservableProperty] private string latestFirmwareVersion;
    [ObservableProperty] private bool isFetchingLatestFirmware;
    [ObservableProperty] private bool firmwareAlreadyUpToDate;

    /// <summary>
    /// Each change re-evaluates NavigateBack, which is disabled while this is true. Validation sets
    /// it true, and of the shown methods only CancelValidation sets it false.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NavigateBackCommand))]
    private bool isValidating = false;

    /// <summary>
    /// Set by the catch block of validation. It also enables the completion command, so a failed
    /// run can still be finished and reported.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NavigateToCompletionPageCommand))]
    private bool validationFailed = false;

    /// <summary>
    /// GetRequiredService throws if a service is not registered, so this view model can only be
    /// built after the MAUI app has created its service provider.
    /// </summary>
    public PeripheralValidationViewModel()
    {
        this.peripheralAdapterBroker = IPlatformApplication.Current.Services.GetRequiredService<IPeripheralAdapterBroker>();
        this.logger = IPlatformApplication.Current.Services.GetRequiredService<ILoggingBroker<PeripheralValidationViewModel>>();
        this.activityBroker = IPlatformApplication.Current.Services.GetRequiredService<IActivityBroker>();
        this.navigationBroker = IPlatformApplication.Current.Services.GetRequiredService<INavigationBroker>();
        this.storageBroker = IPlatformApplication.Current.Services.GetRequiredService<IStorageBroker>();
        this.cloudApiService = IPlatformApplication.Current.Services.GetRequiredService<ICloudApiService>();
        this.localizationService = IPlatformApplication.Current.Services.GetRequiredService<ILocalizationService>();
    }

    [RelayCommand]
    public async Task ValidateOperationAsync()
    {
        // The using declaration disposes the activity when the method returns, on both success and
        // failure.
        using var activity = this.activityBroker.StartActivity(
            serviceName: nameof(PeripheralConnectionViewModel),
            methodName: nameof(this.ValidateOperationAsync)
        );

        // Opens the verify test for this peripheral. It is closed with CompleteTest on success or
        // FailTest in the catch block.
        FieldUpdateTestGroup.Instance.StartTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest, discoveredPeripheralView.Id);
        // Resets progress so a retry starts again from zero.
        ValidationProgress = 0;
        IsValidating = true;
        try
        {
            ValidationProgress = 10;
            // Looks for an already connected peripheral with the same Id and otherwise connects
            // using the stored pin code. A failed connection lands in the catch block.
            var peripheral = this.peripheralAdapterBroker.GetAllConnectedPeripherals()
                .FirstOrDefault(p => p.Id == this.DiscoveredPeripheralView.Id)
                ?? await this.peripheralAdapterBroker.ConnectToPeripheralByIdAsync(
                    this.DiscoveredPeripheralView.Id,
                    this.DiscoveredPeripheralView.PinCode
                );
            
            ValidationProgress = 30;

            // Slow down this whole thing hahahaha
            await Task.Delay(2000);

            // ðŸš© Check that the peripheral's firmware is up-to-date
            var report = await this.peripheralAdapterBroker.GetSystemVersionReportAsync(peripheral, PeripheralAppMode.Main);

            // A missing report key gives a null name to Firmware.FromName. Null results are
            // filtered out below.
            var latestMainApp = Firmware.FromName(report.ReportData.GetValueOrDefault("MainAppVersion")?.ToString());
            var latestBootloader = Firmware.FromName(report.ReportData.GetValueOrDefault("BootloaderVersion")?.ToString());
            var latestDiagnostic = Firmware.FromName(report.ReportData.GetValueOrDefault("DiagnosticVersion")?.ToString());
            var latestFPGAPattern = Firmware.FromName(report.ReportData.GetValueOrDefault("FPGAPatternVersion")?.ToString());

            // Keeps only the firmwares the device reported whose Type also appears in the release,
            // so components outside the release are never judged.
            var discoveredFirmwares = new List<Firmware> { latestMainApp, latestBootloader, latestDiagnostic, latestFPGAPattern }
                .Where(fw => fw != null && LatestFirmwareRelease.Firmwares.Any(lfw => lfw.Type == fw.Type)).ToList();
            
            var latestFirmwares = this.LatestFirmwareRelease.Firmwares;

            // Records the expected and actual firmware names side by side in the test results.
            FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest, "expected_firmwares", latestFirmwares.Select(lfw => lfw.Name));
            FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest, "actual_firmwares", discoveredFirmwares.Select(lfw => lfw.Name));

            // The check fails only when a reported firmware is older than the release entry of the
            // same Type. For example, a main app at 1.2 against a release at 1.3 throws, while 1.3
            // or 1.4 passes. A type the device did not report is not a failure.
            if (discoveredFirmwares.Any(fw => latestFirmwares.Any(lfw => fw.Type == lfw.Type && fw.Version < lfw.Version)))
                throw new Exception(this.localizationService.GetLocalizedString("firmware_not_up_to_date"));

            ValidationProgress = 40;

            // ðŸš© Check that all the peripheral's settings are consistent with what was read when connecting to it
            // Complain when variable values are different
            var peripheralType = PeripheralTypeExtensions.FromPeripheral(peripheral);

            // The validationStep flag chooses which variable names are compared against the snapshot
            // taken when connecting.
            var variablesToCheck = peripheralType.VariablesToCheck(validationStep: true);
            // Progress moves through 40, 50, 70, 80 and 90 as the stages finish, so a failure
            // leaves the bar at the last stage reached.
            ValidationProgress = 50;
            // Turns the variable names into type ids so the stored variables can be filtered by
            // VariableTypeId.
            var variableTypes = this.storageBroker.SelectAllVariableTypes()
                .Where(vt => variablesToCheck.Contains(vt.Name))
                .Select(vt => vt.Id)
                .ToList();

            // Sorting newest first and then applying DistinctBy keeps only the latest stored value
            // for each variable type of this peripheral. For example, two stored rows of the same
            // type keep only the one with the later Created.
            var snapshottedVariables = this.storageBroker.SelectAllVariables()
                .Where(v => v.PeripheralId == peripheral.Id && variableTypes.Contains(v.VariableTypeId))
                .OrderByDescending(v => v.Created)
                .ToList()
                .DistinctBy(v => v.VariableTypeId)
                .ToList();

            ValidationProgress = 70;
            // Gathers every mismatch before throwing, so the error message lists all of them at
            // once.
            var conflictingVariables = new List<string>();

            foreach (var variable in variablesToCheck)
            {
                // The device value is matched to its snapshot by VariableTypeId, not by the name
                // being read.
                var postUpdateVariable = await this.peripheralAdapterBroker.GetVariableAsync(peripheral, variable);
                var old = snapshottedVariables.FirstOrDefault(v => v.VariableTypeId == postUpdateVariable.VariableTypeId);
                // A variable with no snapshot gets only an _AFTER result and can never count as a
                // conflict.
                if (old != null)
                {
                    FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest, variable + "_BEFORE", old.StringValue);
                }

                FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest, variable + "_AFTER", postUpdateVariable.StringValue);

                // Only NumValue is compared. StringValue is recorded but does not decide the
                // outcome.
                if (old is not null && old.NumValue != postUpdateVariable.NumValue)
                {
                    conflictingVariables.Add(variable);
                }
            }

            if (conflictingVariables.Count > 0)
                throw new Exception($"Variables [{string.Join(", ", conflictingVariables)}] have differing values before and after update");

            ValidationProgress = 80;

            // ðŸš© Check prosthesis-specific settings
            var invalidVariables = new List<string>();
            // Uses the query-supplied PeripheralType, not the one derived from the connected
            // device.
            if (this.PeripheralType == PeripheralType.PowerKnee)
            {
                var amputationTypePostUpdate = await this.peripheralAdapterBroker.GetVariableAsync(peripheral, "POWER_KNEE_AMPUTATION_TYPE");

                // Amputation type 2 checks four mode variables and type 3 checks two. Any other
                // value gives an empty dictionary, so no mode is checked.
                var validValues = amputationTypePostUpdate.NumValue switch
                {
                    2 => new Dictionary<string, double>
                    {
                        {"POWER_KNEE_TOA_MODE", 1},
                        {"POWER_KNEE_COMPLEX_MODE", 1},
                        {"POWER_KNEE_SWING_MODE", 0},
                        {"POWER_KNEE_SA_MODE", 1},
                    },
                    3 => new Dictionary<string, double>
                    {
                        {"POWER_KNEE_COMPLEX_MODE", 1},
                        {"POWER_KNEE_SWING_MODE", 0}
                    },
                    _ => new(),
                };

                // Reads each listed mode from the device and requires an exact match with the
                // expected value.
                foreach (var valVariable in validValues)
                {
                    var tempVar = await this.peripheralAdapterBroker.GetVariableAsync(peripheral, valVariable.Key);
                    FieldUpdateTestGroup.Instance.AddResultToTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest, $"{amputationTypePostUpdate}", tempVar.StringValue);
                    if (tempVar.NumValue != valVariable.Value)
                        invalidVariables.Add(valVariable.Key);
                }
            }

            if (invalidVariables.Count > 0)
                throw new Exception($"Variables [{string.Join(", ", invalidVariables)}] have differing values before and after update");
            ValidationProgress = 90;
            // The disconnect happens only on the success path. Progress then becomes 100, which
            // enables the completion command.
            await this.peripheralAdapterBroker.DisconnectPeripheralAsync(peripheral);
            ValidationProgress = 100;
            FieldUpdateTestGroup.Instance.CompleteTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest,  this.discoveredPeripheralView.Id);
        }
        catch (Exception exception)
        {
            // Catches any exception from any stage, logs it, sets the failure flag and fails the
            // test.
            this.logger.LogError(exception);
            this.ValidationFailed = true;
            FieldUpdateTestGroup.Instance.FailTest(FieldUpdateTestGroup.Instance.VerifyPeripheralTest,  this.discoveredPeripheralView.Id);
        }
    }

    [RelayCommand]
    public async Task RetryValidationAsync()
    {
        // Clearing the flag first disables the completion command during the rerun.
        // ValidateOperationAsync resets progress itself.
        this.ValidationFailed = false;
        await this.ValidateOperationAsync();
    }

    [RelayCommand]
    public void CancelValidation()
    {
        // Only clears the two flags, which re-enables back navigation and disables completion
        // unless progress is already 100.
        this.ValidationFailed = false;
        this.IsValidating = false;
    }

    /// <summary>
    /// Used as the CanExecute for NavigateBack, so going back is blocked while IsValidating is
    /// true.
    /// </summary>
    private bool NotOperating() => !this.IsValidating;

    [RelayCommand(CanExecute = nameof(NotOperating))]
    public async Task NavigateBackAsync()
    {
        await this.navigationBroker.NavigateBackAsync();
    }

    /// <summary>
    /// Allows completion after a full run or after a failure.
    /// </summary>
    private bool OperationCompleted() => this.ValidationProgress == 100 || this.ValidationFailed;

    [RelayCommand(CanExecute = nameof(OperationCompleted))]
    public async Task NavigateToCompletionPageAsync()
    {
        // Results are saved before the sync. A sync error is logged and swallowed so navigation
        // still happens, but an exception from SaveResultsAsync stops the method before
        // navigation.
        await FieldUpdateTestGroup.Instance.SaveResultsAsync().ConfigureAwait(false);
        try
        {
            await this.cloudApiService.SyncDataAsync().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            this.logger.LogError(e);
        }
        
        await this.navigationBroker.NavigateToAsync(typeof(CompletionPage));
    }
}

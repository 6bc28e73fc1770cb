/*
 * Hides the device adapter behind one broker: the constructor picks an IPeripheralAdapter
 * implementation once, from a stored preference and keyed services, and the other methods forward
 * to it. Variable and report names are turned into long ids through BionicConstants before the
 * call, and report and action calls are awaited for the first item their observable emits. The
 * connect, disconnect and battery paths use ConfigureAwait(false), so code after them may not run
 * on the main thread.
 */
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Dalreren.Sysanex.Common.Models;
using PelteMex.Resources.Definitions.Peripherals;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Storage;
using static PelteMex.Resources.Definitions.Exceptions.PeripheralExceptions;
using Action = Dalreren.Sysanex.Common.Models.Actions.Action;

namespace PelteMex.Brokers.PeripheralAdapters
{
    public class PeripheralAdapterBroker : IPeripheralAdapterBroker
    {
        /// <summary>
        /// Set once in the constructor; changing the preference afterwards has no effect until a
        /// new broker is built.
        /// </summary>
        private readonly IPeripheralAdapter peripheralAdapter;

        public bool IsConnected(Peripheral peripheral)
        {
            return peripheralAdapter.IsConnected(peripheral);
        }

        public async ValueTask<AdapterAccessState> RequestAccessAsync()
        {
            return await peripheralAdapter.RequestAccessAsync();
        }

        public AdapterAccessState GetAdapterAccessState()
        {
            return peripheralAdapter.GetAdapterAccessState();
        }

        public PeripheralAdapterBroker()
        {
            peripheralAdapter = InitializeAdapter();
        }

        public IPeripheralAdapter InitializeAdapter()
        {
            // The preference key is the string "IPeripheralAdapter" and, when unset, the value is
            // "BleWinAdapter"; the third argument is the shared-container name, left null.
            var pref = Preferences.Default.Get(nameof(IPeripheralAdapter), nameof(AdapterType.BleWinAdapter), default);

            // Only an explicitly stored empty string gets here; any other value goes to keyed
            // resolution, where GetRequiredKeyedService throws if no adapter was registered under
            // it.
            if (pref == string.Empty)
            {
                throw new InvalidOperationException("No peripheral adapter selected");
            }

            // Initialize IPeripheralAdapter based on the preference and keyed dependency injection configuration
            var peripheralAdapter = IPlatformApplication.Current!.Services
                .GetRequiredKeyedService<IPeripheralAdapter>(pref);

            return peripheralAdapter;
        }

        public IObservable<Peripheral> StartScan(string serialNumber = default, CancellationToken cancellationToken = default)
        {
            return peripheralAdapter.Scan(serialNumber, cancellationToken);
        }

        public void StopScan()
        {
            peripheralAdapter.StopScan();
        }

        public async ValueTask<Peripheral> ConnectToPeripheralByIdAsync(string peripheralId, string pinCode)
        {
            var connectedPeripheral = await peripheralAdapter.ConnectAsync(peripheralId)
                .ConfigureAwait(false);

            // The pin is attached after the connection, to the peripheral object the adapter
            // returned.
            connectedPeripheral.PinCode = pinCode;
            return connectedPeripheral;
        }

        public async ValueTask ConnectToPeripheralAsync(Peripheral peripheral, string pinCode = default)
        {
            // An already connected peripheral returns early, so a pinCode passed in that case is
            // not stored.
            if (peripheralAdapter.IsConnected(peripheral))
            {
                return;
            }

            // A null or empty pinCode keeps whatever PinCode the peripheral already has.
            if (!string.IsNullOrEmpty(pinCode))
            {
                peripheral.PinCode = pinCode;
            }

            await peripheralAdapter.ConnectAsync(peripheral)
                .ConfigureAwait(false);
        }

        public async ValueTask DisconnectPeripheralAsync(Peripheral peripheral)
        {
            await peripheralAdapter.DisconnectAsync(peripheral).ConfigureAwait(false);
        }

        public async ValueTask<int> ReadBatteryForPeripheralByIdAsync(string peripheralId)
        {
            int result = await peripheralAdapter.ReadBatteryForPeripheralByIdAsync(peripheralId)
                .ConfigureAwait(false);

            // Negative results become an exception; zero passes through as a valid level.
            if (result < 0)
            {
                throw new Exception($"Unable to read battery level for peripheral {peripheralId}.");
            }

            return result;
        }

        public List<Peripheral> GetAllConnectedPeripherals()
        {
            return peripheralAdapter.GetConnectedPeripherals();
        }

        public async ValueTask<Variable> GetFirmwareRevisionAsync(Peripheral peripheral)
        {
            return await GetVariableAsync(peripheral, "BASE_DIS_FIRMWARE_REVISION");
        }

        public Task<Variable> GetVariableAsync(Peripheral peripheral, string variableId, CancellationToken cancellationToken = default)
        {
            // Cancellation is checked once here; the token is not passed to the adapter, so a read
            // already under way is not cancelled by it.
            cancellationToken.ThrowIfCancellationRequested();

            // The VAR. prefix check ignores case: "BASE_DIS_FIRMWARE_REVISION" becomes
            // "VAR.BASE_DIS_FIRMWARE_REVISION", while "var.X" is looked up unchanged.
            Constant variable = variableId.AsSpan().StartsWith("VAR.", StringComparison.OrdinalIgnoreCase)
                ? BionicConstants.Instance.GetConstant(variableId)
                : BionicConstants.Instance.GetConstant("VAR." + variableId);

            return peripheralAdapter.GetVariableAsync(peripheral, variable.LongValue(), 0);
        }

        public async Task<SmartReport> GetSystemVersionReportAsync(Peripheral peripheral, PeripheralAppMode appMode = PeripheralAppMode.Main)
        {
            string version;
            PeripheralType platform = peripheral.FromPeripheral();
            // Only Main mode picks a report per platform. Any other app mode always reads
            // B3C_SYSTEM_VERSION.
            switch (appMode)
            {
                case PeripheralAppMode.Main:
                    switch (platform)
                    {
                        case PeripheralType.Navii:
                            version = "RKN_SYSTEM_VERSION";
                            break;
                        case PeripheralType.PowerKnee:
                            version = "PKM_SYSTEM_VERSION";
                            break;
                        default:
                            version = "B3C_SYSTEM_VERSION";
                            break;
                    }
                    break;
                default:
                    version = "B3C_SYSTEM_VERSION";
                    break;
            }

            // Example: a Navii peripheral in Main mode reads DEVICE_REPORTS.RKN_SYSTEM_VERSION
            // through ReadReportAsync. The cast below throws InvalidCastException if the adapter
            // returns another Report type.
            var report = await ReadReportAsync(peripheral, version);
            return (Dalreren.Sysanex.Common.Models.Reports.Smart.SmartReport)report;
        }

        public async Task<Report> ReadReportAsync(Peripheral peripheral, string reportName)
        {
            // This prefix check is case-sensitive, so "device_reports.X" becomes
            // "DEVICE_REPORTS.device_reports.X".
            if (!reportName.StartsWith("DEVICE_REPORTS."))
            {
                reportName = $"DEVICE_REPORTS.{reportName}";
            }

            // FirstAsync completes with the first report the adapter emits; if the sequence ends
            // without one it faults with InvalidOperationException.
            return await peripheralAdapter
                .GetReport(peripheral, BionicConstants.Instance.GetConstant(reportName).LongValue())
                .FirstAsync();
        }

        public async Task<Action> PerformActionAsync(Peripheral peripheral, string actionName, object[] parameters = null)
        {
            // The action is built from its constant name and parameters, then the first Action the
            // adapter emits is returned.
            Action action = Action.ActionFromConstantName(actionName, parameters);
            return await peripheralAdapter.StartAction(peripheral, action).FirstAsync();
        }

        public Task<PeripheralInfo> ReadPeripheralInformationAsync(Peripheral peripheral, CancellationToken cancellationToken = default)
        {
            return peripheralAdapter.ReadPeripheralInformationAsync(peripheral, cancellationToken);
        }

        public IObservable<(Peripheral peripheral, Variable variable)> GetPeripheralVariableObserver()
        {
            // Typed as IObservable, so callers can subscribe to variable notifications but cannot
            // push values into the adapter's subject.
            return peripheralAdapter.NotifyPeripheralVariableSubject;
        }

        public IObservable<RebootEventArgs> RebootPeripheral(Peripheral peripheral, string deviceAppMode, byte flags = 0b0000)
        {
            return peripheralAdapter.Reboot(peripheral, deviceAppMode, flags);
        }

        public IObservable<BulkUploadEventArgs> UploadBulk(Peripheral peripheral, BulkUploadInfo bulkUploadInfo)
        {
            return peripheralAdapter.UploadBulk(peripheral, bulkUploadInfo);
        }
    }
}

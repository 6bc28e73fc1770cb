/*
 * Device model that is both a stored record (BaseModel, customer and event navigations) and a
 * runtime handle whose device operations all go through an IPeripheralAdapter. A serial number or
 * broadcast name is normalized by TranslateBionicNameToSerialNumber and then looked up in
 * BionicConstants. The lookup fills DeviceInfo, Type, Model and Id, and sometimes DeviceAppInfo. A
 * firmware revision, which comes from an incoming variable or a device read, completes
 * DeviceAppInfo. The Supported* queries need that value. Adapter has to be assigned before any
 * connection, variable, action or report call.
 */
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Notifications;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Utils;

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using Action = Dalreren.Sysanex.Common.Models.Actions.Action;

namespace Dalreren.Sysanex.Common.Models.Peripherals
{
    public partial class Peripheral : BaseModel
    {
        public string DisplayName { get; set; }


        public string Manufacturer { get; set; } = "Össur Inc.";

        public DateTime Modified { get; set; }

        public string Type { get; set; }

        public string Model { get; set; }

        public string CustomerId { get; set; }

        public string PinCode { get; set; }

        public string Class { get; set; }

        public virtual Customer Customer { get; set; }

        [JsonIgnore]
        public virtual ICollection<Event> Events { get; set; }

        /// <summary>
        /// Not stored in the database. A BehaviorSubject replays its latest value to each new
        /// subscriber and starts at false.
        /// </summary>
        [NotMapped]
        public BehaviorSubject<bool> IsConnectedChanged { get; } = new(false);

        // default constructor for the database
        public Peripheral() { }


        /// <summary>
        /// The string converts to a span, so both constructors run the same serial processing. They
        /// throw ArgumentException when a recognized serial has no device entry.
        /// </summary>
        public Peripheral(string serialNumber) : this()
        {
            ProcessSerialNumber(serialNumber);
        }

        public Peripheral(ReadOnlySpan<char> serialNumber) : this()
        {
            ProcessSerialNumber(serialNumber);
        }

        /// <summary>
        /// Every device operation in this class goes through this adapter. Only ConnectAsync and
        /// DisconnectAsync tolerate null; they then return a null Task instead of a task.
        /// </summary>
        [JsonIgnore]
        [NotMapped]
        public IPeripheralAdapter Adapter { get; set; }

        /// <summary>
        /// This property and the next two are set only by ProcessSerialNumber and
        /// ProcessFirmwareRevision. They are kept out of JSON and out of the database.
        /// </summary>
        [JsonIgnore]
        [NotMapped]
        public string FirmwareRevision { get; private set; }

        [JsonIgnore]
        [NotMapped]
        public DeviceInfo DeviceInfo { get; private set; }

        [JsonIgnore]
        [NotMapped]
        public DeviceAppInfo DeviceAppInfo { get; private set; }

        /// <summary>
        /// Any exception thrown by the lookup is swallowed and reported as false.
        /// </summary>
        public static bool IsValidBionicPeripheralSerialNumber(string serialNumber)
        {
            try
            {
                var info = BionicConstants.Instance.GetDeviceInfo(serialNumber);
                return info != null;
            }
            catch
            {
                // ignore
            }

            return false;
        }

        /// <summary>
        /// Always stores the revision. It resolves DeviceAppInfo only for devices that report their
        /// revision through the firmware revision variable; other devices already got DeviceAppInfo
        /// during serial processing. DeviceInfo must already be set.
        /// </summary>
        private void ProcessFirmwareRevision(string firmwareRevision)
        {
            FirmwareRevision = firmwareRevision;

            if (!DeviceInfo.SupportsVarBaseDisFirmwareRevision)
                return;

            // The type is derived from Id through the serial regexes. Navii is looked up under the
            // Rheo3 constant name "RHEO_KNEE" instead of its own "RHEO_KNEE4". An Id matching no
            // pattern makes AsConstantString throw.
            var peripheralType = PeripheralTypeExtensions.FromSerial(Id);
            var name = peripheralType == PeripheralType.Navii
                ? PeripheralType.Rheo3.AsConstantString()
                : peripheralType.AsConstantString();
            DeviceAppInfo = BionicConstants.GetDeviceAppInfo(name, FirmwareRevision);
        }

        /// <summary>
        /// Process the serial number to determine if its one that I know
        /// </summary>
        /// <param name="serialNumberThatCouldBeMangled"></param>
        /// <exception cref="ArgumentException"></exception>
        private void ProcessSerialNumber(ReadOnlySpan<char> serialNumberThatCouldBeMangled)
        {
            // An empty input or an unrecognized name translates to an empty span, and the method
            // then returns without changing any state.
            var serialNumber = TranslateBionicNameToSerialNumber(serialNumberThatCouldBeMangled);

            // if we passed in a "null" serial number return
            if (serialNumber == Span<char>.Empty || serialNumber.IsEmpty)
                return;

            // DeviceInfo is assigned before the check, so a failed lookup leaves it null as well
            // as throwing.
            DeviceInfo = BionicConstants.Instance.GetDeviceInfo(serialNumber.ToString());
            if (DeviceInfo == null)
                throw new ArgumentException("Serial number is not in range");

            // Type is the first underscore-separated token of the device name in title case: a
            // name like "POWER_KNEE" yields "Power". A name without an underscore is used
            // unchanged.
            var value = DeviceInfo.Name.AsSpan();

            // we got a match
            if (value.Contains('_'))
            {
                var firstToken = value.Slice(0, value.IndexOf('_'));
                var displayName = new Span<char>(new char[firstToken.Length]);
                firstToken.Slice(0, 1).ToUpperInvariant(displayName.Slice(0, 1));
                firstToken.Slice(1).ToLowerInvariant(displayName.Slice(1));

                Type = displayName.ToString();
            }
            else
            {
                Type = DeviceInfo.Name;
            }

            // BionicPeripheral.FromPeripheral reads Model to tell the Rheo variants apart.
            Model = DeviceInfo.PlatformName;

            // override the serial number with what we discovered
            Id = DeviceInfo.SerialNumber;


            // Devices without the firmware revision variable get their app info immediately from
            // the name plus "_MAIN_APP". Devices with the variable wait for
            // ProcessFirmwareRevision.
            if (!DeviceInfo.SupportsVarBaseDisFirmwareRevision)
            {
                var name = DeviceInfo.Name + "_MAIN_APP";
                DeviceAppInfo = BionicConstants.GetDeviceAppInfo(name);
            }
        }


        /// <summary>
        /// DeviceInfo must already be set; the serial is checked only within the same device name.
        /// </summary>
        public virtual bool IsValidSerialNumber(string serialNumber)
        {
            var info = BionicConstants.Instance.GetDeviceInfo(DeviceInfo.Name, serialNumber);
            return info != null;
        }


        /// <summary>
        /// The base class requires no variables for any report; subclasses can override this.
        /// </summary>
        public virtual List<VariableType> MandatoryVariablesForReport(long rid)
        {
            return [];
        }

        #region "Async Calls"

        public virtual Task ConnectAsync(CancellationToken cancellationToken = default)
        {
            return Adapter?.ConnectAsync(this, cancellationToken);
        }

        public Task DisconnectAsync()
        {
            return Adapter?.DisconnectAsync(this);
        }

        public bool IsConnected()
        {
            return Adapter.IsConnected(this);
        }

        /// <summary>
        /// The numeric id is resolved to an ACTION constant, then to its name, then to an Action,
        /// before the adapter runs it.
        /// </summary>
        public IObservable<Action> StartAction(long actionId)
        {
            var ac = BionicConstants.Instance.GetConstant("ACTION", actionId);
            return StartAction(ac.Name);
        }

        public IObservable<Action> StartAction(string actionId)
        {
            var action = Action.ActionFromConstantName(actionId);
            return StartAction(action);
        }


        public async Task StopActionAsync(string actionId)
        {
            var action = Action.ActionFromConstantName(actionId);
            await Adapter.StopActionAsync(this, action);
        }

        public IObservable<Action> StartAction(Action action)
        {
            return Adapter.StartAction(this, action);
        }

        // get a hold of a report

        public IObservable<Report> GetReport(Report report)
        {
            // The report is fetched by its DeviceReportId; no other field of the passed report is
            // used.
            return GetReport(report.DeviceReportId);
        }

        public IObservable<Report> GetReport(long reportId)
        {
            return Adapter.GetReport(this, reportId);
        }

        /// <summary>
        /// Retrieve the device report from the peripheral
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public IObservable<Report> GetReport(string reportId)
        {
            // The category prefix is added only when missing, so "X" and "DEVICE_REPORTS.X"
            // resolve to the same constant.
            var constantKeyName = (reportId.StartsWith("DEVICE_REPORTS.") ? "" : "DEVICE_REPORTS.") + reportId;
            var constant = BionicConstants.Instance.GetConstant(constantKeyName);

            // The numeric value of the constant is the report id sent to the adapter.
            return GetReport(constant.LongValue());
        }

        /// <summary>
        /// reload battery percentage from the peripheral
        /// </summary>
        /// <returns>Battery as Int</returns>
        public async Task<int> ReadBatteryInformationAsync()
        {
            // The adapter reads the battery by Id rather than by this instance.
            return await Adapter.ReadBatteryForPeripheralByIdAsync(Id);
        }

        public async Task<PeripheralInfo> ReadPeripheralInformationAsync(CancellationToken cancellationToken = default)
        {
            return await Adapter.ReadPeripheralInformationAsync(this, cancellationToken);
        }


        public IObservable<BulkUploadEventArgs> UploadBulk(BulkUploadInfo bulkUploadInfo)
        {
            return Adapter.UploadBulk(this, bulkUploadInfo);
        }

        public IObservable<DevicePacketEventArgs> SendDevicePacketCommand(long sysCmd, byte[] msg)
        {
            return Adapter.SendDevicePacketCommand(this, sysCmd, msg);
        }

        public IObservable<RebootEventArgs> Reboot(string deviceAppMode, byte flags = 0)
        {
            return Adapter.Reboot(this, deviceAppMode, flags);
        }


        /// <summary>
        /// The role and app defaults of byte.MaxValue are passed unchanged to the constants lookup.
        /// </summary>
        public async ValueTask<bool> SupportsReportAsync(string name, byte role = byte.MaxValue, byte app = byte.MaxValue)
        {
            return (await SupportedReportsAsync(role, app)).ContainsKey(name);
        }


        public async ValueTask<Dictionary<string, Report>> SupportedReportsAsync(byte role = byte.MaxValue, byte app = byte.MaxValue)
        {
            // If DeviceAppInfo is still missing, the firmware revision is read from the device
            // once and cached for later calls. This call passes no cancellation token.
            if (DeviceAppInfo == null)
            {
                var info = await Adapter.ReadPeripheralInformationAsync(this, default);
                ProcessFirmwareRevision(info.FirmwareRevision);
            }

            // DeviceAppInfo.Name selects the report table for the running firmware.
            return BionicConstants.Instance.SupportedReports(DeviceAppInfo.Name, role, app);
        }

        #endregion "

        /// <summary>
        /// Only the serial number and firmware revision variables change this peripheral; all
        /// others are ignored. A serial variable reruns serial processing, which can replace Id,
        /// Type, Model and DeviceInfo. Serial processing must happen before a revision arrives,
        /// because revision handling reads DeviceInfo.
        /// </summary>
        internal void ProcessVariable(Variable variable)
        {
            if (variable.VariableTypeId == BionicConstants.Instance.Common.VAR.BASE_DIS_SERIAL_NUMBER)
            {
                ProcessSerialNumber(variable.StringValue);
            }
            else if (variable.VariableTypeId == BionicConstants.Instance.Common.VAR.BASE_DIS_FIRMWARE_REVISION)
            {
                ProcessFirmwareRevision(variable.StringValue);
            }
        }




        // get a hold of a variable (from a string variable id) (async) 
        // i.e await peripheral.getVariable("VAR.BASE_BATTERY") or peripheral.getVariable("BASE_BATTERY")
        public async Task<T> GetVariableValueAsync<T>(string variableId)
        {
            // This goes through the string overload below, so the name is resolved with or without
            // the "VAR." prefix before the value is converted to T.
            var variable = await this.GetVariableAsync(variableId).ConfigureAwait(false);
            return variable.Get<T>();
        }

        public async Task<T> GetVariableValueAsync<T>(long variableId)
        {
            var variable = await Adapter.GetVariableAsync(this, variableId).ConfigureAwait(false);
            return variable.Get<T>();
        }

        // get a hold of a variable (from a string variable id) (async) 
        // i.e await peripheral.getVariable("VAR.BASE_BATTERY") or peripheral.getVariable("BASE_BATTERY")
        public async Task<Variable> GetVariableAsync(string variableId, CancellationToken cancellationToken = default)
        {
            // Cancellation is checked once, before the constant lookup.
            cancellationToken.ThrowIfCancellationRequested();

            // The prefix check ignores case: "BASE_BATTERY" becomes "VAR.BASE_BATTERY", and
            // "var.BASE_BATTERY" is passed through as is.
            var variableConstant = variableId.AsSpan().StartsWith("VAR.", StringComparison.OrdinalIgnoreCase)
                ? BionicConstants.Instance.GetConstant(variableId)
                : BionicConstants.Instance.GetConstant($"VAR.{variableId}");

            return await Adapter.GetVariableAsync(this, variableConstant.LongValue()).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the same name resolution as GetVariableAsync, then sets the value by numeric id.
        /// </summary>
        public Task SetVariableValueAsync<T>(string variableId, T value, bool confirm = false)
        {
            var variableConstant = variableId.AsSpan().StartsWith("VAR.", StringComparison.OrdinalIgnoreCase)
                ? BionicConstants.Instance.GetConstant(name: variableId)
                : BionicConstants.Instance.GetConstant($"VAR.{variableId}");

            return SetVariableValueAsync<T>(variableConstant.LongValue(), value, confirm);
        }


        public Task SetVariableValueAsync<T>(long vid, T value, bool confirm = false)
        {
            // A new Variable is created for the id and the value stored in it; confirm is handed
            // on to the adapter untouched.
            var variable = new Variable(vid);
            variable.Set(value);
            return SetVariableAsync(variable, confirm);
        }

        // set a variable
        public virtual async Task<bool> SetVariableAsync(Variable variable, bool confirm = false)
        {
            return await Adapter.SetVariableAsync(this, variable, confirm);
        }

        /// <summary>
        /// Same lazy DeviceAppInfo loading as the report queries; this version forwards the
        /// caller's cancellation token to the device read.
        /// </summary>
        public async ValueTask<bool> SupportsVariableAsync(string name, CancellationToken cancellationToken, byte role = byte.MaxValue, byte app = byte.MaxValue)
        {
            return (await SupportedVariablesAsync(cancellationToken, role, app)).ContainsKey(name);
        }

        public async ValueTask<Dictionary<string, VariableType>> SupportedVariablesAsync(CancellationToken cancellationToken, byte role = byte.MaxValue, byte app = byte.MaxValue)
        {
            if (DeviceAppInfo == null)
            {
                var info = await Adapter.ReadPeripheralInformationAsync(this, cancellationToken);
                ProcessFirmwareRevision(info.FirmwareRevision);
            }

            return BionicConstants.Instance.SupportedVariables(DeviceAppInfo.Name, role, app);
        }

        /// <summary>
        /// The three overloads differ only in how the Variable is built before the adapter call.
        /// </summary>
        public Task<Variable> SetVariableLogging(Variable variable, bool logging)
        {
            return Adapter.SetVariableLogging(this, variable, logging);
        }

        public Task<Variable> SetVariableLogging(string variableId, bool logging)
        {
            return Adapter.SetVariableLogging(this, new Variable(variableId), logging);
        }

        public Task<Variable> SetVariableLogging(long variableId, bool logging)
        {
            return Adapter.SetVariableLogging(this, new Variable(variableId), logging);
        }

        /// <summary>
        /// set the notification state of variable for this peripheral
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="notifying"></param>
        /// <returns></returns>
        public async Task SetVariableNotifying(Variable variable, bool notifying)
        {
            await this.Adapter.SetVariableNotifyingAsync(this, variable, notifying);
        }

        /// <summary>
        /// set the notification state of variable for this peripheral
        /// </summary>
        /// <param name="variableId"></param>
        /// <param name="notifying"></param>
        /// <returns></returns>
        public async Task SetVariableNotifyingAsync(string variableId, bool notifying)
        {
            await this.Adapter.SetVariableNotifyingAsync(this, new Variable(variableId), notifying);
        }

        /// <summary>
        /// observable of the variable notifications published by the adapter
        /// </summary>
        public IObservable<(Peripheral, Variable)> GetVariableNotifyingObservable()
        {
            // The adapter's subject is returned unfiltered. Each item carries its peripheral so
            // that subscribers can tell which device it came from.
            return Adapter.NotifyPeripheralVariableSubject;
        }


        public async Task SetVariableNotifying(long variableId, bool notifying)
        {
            await Adapter.SetVariableNotifyingAsync(this, new Variable(variableId), notifying);
        }


        public bool SupportsAction(string name, byte role = byte.MaxValue, byte app = byte.MaxValue)
        {
            // A null action table counts as unsupported.
            return SupportedActions(role, app)?.ContainsKey(name) == true;
        }

        public Dictionary<string, Action> SupportedActions(byte role = byte.MaxValue, byte app = byte.MaxValue)
        {
            // Keyed by DeviceAppModeName rather than Name. It is synchronous and does not load
            // DeviceAppInfo, so it needs that value already set.
            return BionicConstants.Instance.SupportedActions(DeviceAppInfo.DeviceAppModeName, role, app);
        }

        public bool SupportsBaseDisFirmwareRevision()
        {
            // Returns false until a serial number has been processed.
            return DeviceInfo?.SupportsVarBaseDisFirmwareRevision ?? false;
        }

        public List<Constant> SupportedRebootModes()
        {
            // Needs DeviceAppInfo already set; it is not loaded on demand here.
            return BionicConstants.SupportedRebootModes(this.DeviceAppInfo.Name);
        }

        public List<Constant> SupportedBulkTypes()
        {
            // With no DeviceAppInfo the mask is 0. What that returns depends on how the category
            // lookup treats an empty mask.
            return BionicConstants.Instance.GetConstantsFromCategoryWithMask(
                "BULKTYPE",
                DeviceAppInfo?.SupportedBulks ?? 0);
        }

        /// <summary>
        /// Retrieve the serial number from the peripheral name, as peripherals can go into "appear missing mode" and change their name to zero out their serial number
        /// for example - R04111 means serialNumber 300111 (r04111 is obfuscated from R (300000) 04111 base62)
        ///
        /// There are more examples of code that morphs serial numbers
        /// </summary>
        /// <param name="mangledName"></param>
        /// <returns></returns>
        public static ReadOnlySpan<char> TranslateBionicNameToSerialNumber(ReadOnlySpan<char> mangledName)
        {
            // return a null string so we don't attempt to "convert"
            if (mangledName == Span<char>.Empty)
                return null;

            // this implementation is based on code from the c++ side
            // HostPeripheryRheo3Config.cpp::getPeripheralInfoFromBionicNameString() & convertString2Dec()
            if (mangledName.StartsWith("r") && mangledName.Length == 4)
            {
                // Only a four-character name starting with lowercase "r" takes this path. Its last
                // three characters are read as a base-62 number, and 300000 is added to it.
                var serialId = BaseConverter.String2Dec(mangledName.Slice(1), 62);
                serialId += 300000;
                // The offset value must lie between 350000 and 389999 inclusive, or an
                // ArgumentException is thrown.
                if (serialId < 350000 || serialId > 389999)
                    throw new ArgumentException("Rheo serial number out of bounds " + serialId);

                return (serialId.ToString() ?? "");
            }

            // HF legacy serial number, strip prefix, check if matches serial number regex
            // Note Power Knee has been shipped with both "P4" and "HF" prefixes
            var prefixLength = mangledName.StartsWith("HF") || mangledName.StartsWith("P4") ? 2 : 0;
            // Drops a leading "HF" or "P4" and surrounding whitespace. For example, "HF 340123"
            // becomes "340123".
            var value = mangledName.Slice(prefixLength).Trim();

            // The pattern is anchored only at the start, so any value beginning with six digits
            // whose first digit is not zero is returned whole, including trailing characters.
            if (CleanRegex.IsMatch(value))
            {
                return value;
            }

            // there are no more things that match:)
            return null;
        }


        #region "Regex"

        /// <summary>
        /// Generated at compile time. It requires six leading digits, the first from 1 to 9, and
        /// does not check the end of the string.
        /// </summary>
        [GeneratedRegex(@"^[1-9][0-9]{5}")]
        private static partial Regex CleanRegex { get; }

        #endregion "
    }
}

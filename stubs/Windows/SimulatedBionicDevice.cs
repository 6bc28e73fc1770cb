// Stand-in for the radio side of the Windows BLE stack: one simulated Bionic device (not a rebuilt device, a plain
// peer for the project's code). It advertises a name that encodes its serial, pairs with its PIN, has the battery
// service and the Bionic service (TxRx and Bulk characteristics), and answers the byte protocol of 002's BaseAdapter
// from its own state with the catalog's codes (BionicConstants): get/set variable, device report (system versions
// over the bulk channel), reboot into another app mode, firmware bulk upload.
// Settings: a JSON file (BIONIC_DEVICE_SETTINGS, else bionic-device.json beside the host) with the keys TYPE, SERIAL,
// PIN, BATTERY, MODE, MAIN_APP, BOOTLOADER, DIAGNOSTIC_APP, FPGA; an environment variable BIONIC_DEVICE_<KEY> wins.
using System.Text;
using System.Text.Json;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Utils;

namespace Windows.Devices.Bluetooth.Simulation;

public sealed class SimulatedBionicDevice : SimulatedPeripheral
{
    public static readonly Guid ServiceUuid = new("1610aa00-0111-0899-2503-732905714219");
    public static readonly Guid TxRxUuid = new("1610aa01-0111-0899-2503-732905714219");
    public static readonly Guid BulkUuid = new("1610aa02-0111-0899-2503-732905714219");

    /// <summary>Upload replies (B6, running app's firmware type, status) as BaseAdapter reads them; the catalog has no category for them.</summary>
    const byte UploadReady = 0, UploadNotSupported = 1, UploadCrcOk = 2, UploadCrcError = 3, UploadUpdated = 4, UploadFailed = 5;
    static readonly Dictionary<string, string> VersionFields = new()
        { ["MainAppVersion"] = "MAIN_APP", ["BootloaderVersion"] = "BOOTLOADER", ["DiagnosticVersion"] = "DIAGNOSTIC_APP", ["FPGAPatternVersion"] = "FPGA" };
    static readonly Dictionary<PeripheralType, (string Serial, string Prefix)> Defaults = new()
    {
        [PeripheralType.Rheo3] = ("351234", "RKK4"), [PeripheralType.RheoXC] = ("361234", "RKK4"), [PeripheralType.RheoWP] = ("371234", "RKK4"),
        [PeripheralType.Navii] = ("741234", "RKK4"), [PeripheralType.PowerKnee] = ("521234", "PKK3"), [PeripheralType.Proprio] = ("221234", "PFM1"),
    };

    readonly object gate = new();
    readonly SimulatedCharacteristic txRx, bulk;
    readonly Dictionary<string, string> versions;
    Dictionary<long, Variable>? variables;
    string running;
    ushort uploadType;
    int uploadLength, bodySize = 18;
    List<byte> received = new();

    public SimulatedBionicDevice(PeripheralType type, string serial, string pin, byte battery, IDictionary<string, string> versions, string mode = "MAIN_APP")
        : base(0x0018DA000000UL + (ulong)(long.TryParse(serial, out var n) ? n : 0), AdvertisedName(serial))
    {
        (Type, Serial, Pin, BatteryLevel, Mode) = (type, serial, pin, battery, mode);
        this.versions = new(versions);
        running = this.versions.GetValueOrDefault(mode, "");
        var service = AddService(ServiceUuid);
        txRx = service.AddCharacteristic(TxRxUuid);
        bulk = service.AddCharacteristic(BulkUuid);
        txRx.RequiresPairing = bulk.RequiresPairing = true;
        txRx.WriteHandler = OnTxRx;
        bulk.WriteHandler = OnBulk;
    }

    public static SimulatedBionicDevice? Current { get; private set; }
    public PeripheralType Type { get; }
    public string Serial { get; }
    /// <summary>The running app, a FIRMWARE_TYPE name (MAIN_APP, BOOTLOADER, DIAGNOSTIC_APP).</summary>
    public string Mode { get; private set; }
    /// <summary>The firmware names installed, by FIRMWARE_TYPE name; the running one is the firmware revision.</summary>
    public IReadOnlyDictionary<string, string> Versions { get { lock (gate) return versions.ToDictionary(); } }
    public string FirmwareRevision { get { lock (gate) return running; } }
    public TimeSpan Latency { get; set; } = TimeSpan.FromMilliseconds(20);
    public TimeSpan RebootTime { get; set; } = TimeSpan.FromMilliseconds(300);

    /// <summary>Registers the device the settings describe (the host does this at start), in place of an earlier one.</summary>
    public static SimulatedBionicDevice Register()
    {
        if (Current is { } old) SimulatedPeripherals.Remove(old);
        return Current = (SimulatedBionicDevice)SimulatedPeripherals.Add(FromEnvironment());
    }

    public static SimulatedBionicDevice FromEnvironment()
    {
        var file = Environment.GetEnvironmentVariable("BIONIC_DEVICE_SETTINGS") ?? Path.Combine(AppContext.BaseDirectory, "bionic-device.json");
        var json = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : null;
        string? Get(string key) => Environment.GetEnvironmentVariable("BIONIC_DEVICE_" + key) ?? (json?.TryGetValue(key, out var e) == true ? e.ToString() : null);
        var serial = Get("SERIAL");
        var type = Enum.TryParse<PeripheralType>(Get("TYPE"), true, out var t) ? t : serial is null ? PeripheralType.Rheo3 : PeripheralTypeExtensions.FromSerial(serial);
        var (defaultSerial, prefix) = Defaults.GetValueOrDefault(type, Defaults[PeripheralType.Rheo3]);
        var versions = new[] { ("MAIN_APP", 'M'), ("BOOTLOADER", 'B'), ("DIAGNOSTIC_APP", 'D'), ("FPGA", 'F') }
            .ToDictionary(v => v.Item1, v => Get(v.Item1) ?? $"{prefix}M{v.Item2}R0101000");
        return new(type, serial ?? defaultSerial, Get("PIN") ?? "123456", byte.Parse(Get("BATTERY") ?? "80"), versions, Get("MODE") ?? "MAIN_APP");
    }

    /// <summary>Rheo serials 350000-389999 advertise as "r" + three base-62 digits of serial - 300000, others as "HF" + serial.</summary>
    public static string AdvertisedName(string serial) => int.TryParse(serial, out var n) && n is >= 350000 and <= 389999
        ? "r" + BaseConverter.Dec2String((ulong)(n - 300000), 62).PadLeft(3, '0')
        : "HF" + serial;

    static BionicConstants K => BionicConstants.Instance;
    static byte Code(string name) => (byte)K.GetConstant(name).LongValue();

    /// <summary>The app running now, as the catalog's DEVICE_APPS describe it for this type and firmware revision.</summary>
    DeviceAppInfo? App() => Type.AsConstantsDeviceAppInfo(running);

    void OnTxRx(byte[] p)
    {
        var cmd = K.Common.CMD;
        lock (gate)
        {
            if (p[0] == cmd.GET_VARIABLE) GetVariable(p);
            else if (p[0] == cmd.SET_VARIABLE) SetVariable(p);
            else if (p[0] == cmd.DEVICE_REPORT) Report(p[1]);
            else if (p[0] == cmd.REBOOT) Reboot(p);
            else if (p[0] == cmd.UPLOAD_FIRMWARE) StartUpload(BitConverter.ToUInt16(p, 1));
        }
    }

    /// <summary>Sends the packets in order after the device's processing time.</summary>
    void Answer(params (SimulatedCharacteristic To, byte[] Packet)[] packets) =>
        Task.Delay(Latency).ContinueWith(_ => { foreach (var (to, packet) in packets) to.Notify(packet); });

    Variable? Variable(long id)
    {
        variables ??= VariableTypes.All.ToDictionary(t => t.Id, Initial);
        if (!variables.TryGetValue(id, out var v)) return null;
        if (id == K.Common.VAR.BASE_DIS_FIRMWARE_REVISION) v.Set(running);
        else if (id == K.Common.VAR.BASE_BATTERY_LEVEL) v.Set(BatteryLevel);
        return v;
    }

    Variable Initial(VariableType t)
    {
        var (v, vars) = (new Variable(t.Id), K.Common.VAR);
        if (t.IsText || t.IsBuffer)
            v.Set(t.Id == vars.BASE_DIS_SERIAL_NUMBER ? Serial : t.Id == vars.BASE_DIS_SOFTWARE_REVISION ? versions.GetValueOrDefault("MAIN_APP") : t.Id == K.GetConstant("VAR.BASE_DIS_HARDWARE_REVISION").LongValue() ? "A" : "");
        else
            v.Set(t.Id == vars.BASE_DEVICE_TYPE ? K.GetConstant("DEVICE." + Type.AsConstantString()).LongValue() : t.Id == vars.BASE_BIONIC_CONST_VERSION ? K.Version : t.DefaultValue);
        return v;
    }

    /// <summary>cmd, id (4, LE), flags, value; text and buffers fill a 20-byte packet.</summary>
    static byte[] Encode(byte cmd, Variable v, byte flags)
    {
        var t = v.VariableType!;
        byte[] packet = t.IsDateTime
            ? [cmd, .. BitConverter.GetBytes((uint)v.VariableTypeId), flags, .. t.DataSize == 4 ? BitConverter.GetBytes((uint)(v.NumValue / 1000)) : BitConverter.GetBytes((ulong)v.NumValue)]
            : ByteHelper.SetVariableBuffer(v, flags);
        packet[0] = cmd;
        if (t.IsText || t.IsBuffer) Array.Resize(ref packet, 20);
        return packet;
    }

    void GetVariable(byte[] p)
    {
        if ((p[5] & K.Common.FLAGS_GET_VARIABLE.NOT_RETURN_VAR) == 0 && Variable(BitConverter.ToUInt32(p, 1)) is { } v)
            Answer((txRx, Encode(K.Common.CMD.GET_VARIABLE, v, p[5])));
    }

    /// <summary>Stores the value of a writeable variable; with SEND_CONFIRMATION replies with the value it now has.</summary>
    void SetVariable(byte[] p)
    {
        if (Variable(BitConverter.ToUInt32(p, 1)) is not { } v) return;
        if (v.VariableType!.IsWriteable) v.Set(p, 6, p.Length - 6);
        if (p[5] == K.Common.FLAGS_SET_VARIABLE.SEND_CONFIRMATION) Answer((txRx, Encode(K.Common.CMD.SET_VARIABLE, v, p[5])));
    }

    /// <summary>The *_SYSTEM_VERSION reports carry the installed versions as their definition lays out; other catalog reports are empty.</summary>
    void Report(byte id)
    {
        var (report, ret, cmd) = (K.GetConstant("DEVICE_REPORTS", id), K.Common.FLAGS_DEVICE_REPORT_RET, K.Common.CMD);
        if (report?.ReportDef is null || !report.Name.EndsWith("_SYSTEM_VERSION"))
        {
            Answer((txRx, [cmd.DEVICE_REPORT, id, report is null ? ret.NOT_SUPPORTED : ret.NO_DATA]));
            return;
        }
        var data = report.ReportDef.MetadataDefs.SelectMany(m =>
        {
            var text = new byte[m.Length];
            Encoding.ASCII.GetBytes(versions.GetValueOrDefault(VersionFields.GetValueOrDefault(m.Name, ""), "")).Take(m.Length).ToArray().CopyTo(text, 0);
            return text;
        }).ToArray();
        var packets = new List<(SimulatedCharacteristic, byte[])>
        {
            (txRx, [cmd.DEVICE_REPORT, id, ret.SUPPORTED]),
            (bulk, [cmd.BULK_SEND_HEADER, cmd.DEVICE_REPORT, id, .. BitConverter.GetBytes(data.Length), 18])
        };
        for (var i = 0; i < data.Length; i += 18)
            packets.Add((bulk, [cmd.BULK_SEND_BODY, id, .. data.Skip(i).Take(18), .. new byte[Math.Max(0, i + 18 - data.Length)]]));
        packets.Add((bulk, [cmd.BULK_SEND_FOOTER, id, .. BitConverter.GetBytes(CRC16Utils.CRC16(data))]));
        Answer(packets.ToArray());
    }

    /// <summary>B7, mode, 0, flags (the low bytes of a DEVICE_APP_MODE). A mode the running app supports drops the link,
    /// restarts into that app (its firmware revision is then reported), advertises again, re-links to the paired central
    /// as Windows does, and confirms with FLAGS_REBOOT_RET.COMPLETE.</summary>
    void Reboot(byte[] p)
    {
        var value = p[0] | p[1] << 8 | p[2] << 16;
        var mode = K.GetCategory("DEVICE_APP_MODE").Constants.FirstOrDefault(c => (c.LongValue() & 0xFFFFFF) == value);
        if (mode is null || App() is not { } app || (app.SupportedRebootModes & mode.LongValue()) != mode.LongValue())
        {
            Answer((txRx, [p[0], p[1], 0, Code("FLAGS_REBOOT_RET.NOT_SUPPORTED")]));
            return;
        }
        Task.Run(async () =>
        {
            var linked = IsConnected;
            Disconnect();
            IsAdvertising = false;
            await Task.Delay(RebootTime);
            lock (gate)
            {
                Mode = mode.Name.Replace("HOST_", "");
                running = versions.GetValueOrDefault(Mode, "");
            }
            IsAdvertising = true;
            if (linked && IsPaired) Connect();
            await Task.Delay(Latency);
            txRx.Notify([p[0], p[1], 0, Code("FLAGS_REBOOT_RET.COMPLETE")]);
        });
    }

    /// <summary>Upload replies carry the running app's firmware type (HOST | FIRMWARE_TYPE of the app) and a status.</summary>
    (SimulatedCharacteristic, byte[]) UploadReply(byte status) =>
        (txRx, [K.Common.CMD.UPLOAD_FIRMWARE, .. BitConverter.GetBytes((ushort)(K.GetConstant("FIRMWARE_TYPE.HOST").LongValue() | (K.GetConstant("FIRMWARE_TYPE." + Mode)?.LongValue() ?? 0))), status]);

    void StartUpload(ushort bulkType)
    {
        var supported = App() is { SupportedBulks: not 0 } app && (app.SupportedBulks & bulkType) == bulkType;
        (uploadType, uploadLength, received) = (bulkType, 0, new());
        Answer(UploadReply(supported ? UploadReady : UploadNotSupported));
    }

    /// <summary>Bulk channel: C0 header (send id, transmit id, length, [body size]), C1 bodies, C2 footer with the CRC16.</summary>
    void OnBulk(byte[] p)
    {
        var cmd = K.Common.CMD;
        lock (gate)
            for (var i = 0; i < p.Length;)
                if (p[i] == cmd.BULK_SEND_HEADER)
                {
                    (uploadLength, bodySize, received) = (BitConverter.ToInt32(p, i + 3), p.Length > i + 7 ? p[i + 7] : 18, new());
                    i += p.Length > i + 7 ? 8 : 7;
                }
                else if (p[i] == cmd.BULK_SEND_BODY)
                {
                    received.AddRange(p.Skip(i + 2).Take(Math.Min(bodySize, uploadLength - received.Count)));
                    i += 2 + bodySize;
                }
                else if (p[i] == cmd.BULK_SEND_FOOTER)
                {
                    FinishUpload(BitConverter.ToUInt16(p, i + 2));
                    i += 4;
                }
                else break;
    }

    /// <summary>A whole, CRC-correct image (18-byte header: 14-byte ASCII firmware name, body length LE; then the body)
    /// is installed under the firmware type of its bulk type: its name is reported once that app runs.</summary>
    void FinishUpload(ushort crc)
    {
        var data = received.ToArray();
        if (data.Length != uploadLength || CRC16Utils.CRC16(data) != crc)
        {
            Answer(UploadReply(UploadCrcError));
            return;
        }
        var type = K.GetConstant("FIRMWARE_TYPE", uploadType & 0xFFF);
        var valid = type is not null && data.Length >= 18 && BitConverter.ToInt32(data, 14) == data.Length - 18;
        if (valid) versions[type!.Name] = Encoding.ASCII.GetString(data, 0, 14).TrimEnd('\0');
        Answer(UploadReply(UploadCrcOk), UploadReply(valid ? UploadUpdated : UploadFailed));
    }
}

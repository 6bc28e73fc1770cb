/*
 * Tests that drive the simulated Bionic device through the app's keyed BLE adapter, the same way
 * the app uses it. A lazily started console host builds the MAUI app with a SQLite database in a
 * temporary folder. Device reads the host first, so the device the host registers at start exists
 * before it is used. Rescan drops any link these tests hold and scans for the device's serial;
 * Connected reuses a link that is still up, or rescans, sets the device's PIN and connects. The
 * link, the device's pairing, mode and installed versions all carry over from one test to the
 * next.
 */
using System.Reactive.Linq;
using System.Text;
using Dalreren.Sysanex.Common;
using Dalreren.Sysanex.Common.Adapters;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Extensions;
using Dalreren.Sysanex.Common.Maui.Ble.Win;
using Dalreren.Sysanex.Common.Maui.Extensions;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Microsoft.EntityFrameworkCore;
using Windows.Devices.Bluetooth.Simulation;
using Xunit;

namespace Bionic.Device.Tests;

/// <summary>
/// Minimal application with an empty page, so UseMauiApp has a type to build.
/// </summary>
public class TestApp : Application
{
    protected override Window CreateWindow(IActivationState? activationState) => new(new ContentPage());
}

/// <summary>The simulated device (registered by the host at start) through 004's keyed "BleWinAdapter", as the app uses it.</summary>
public class DeviceTests
{
    static readonly string Folder = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// Lazy starts the host once, on the first use of Adapter or Device, and every test then shares
    /// it.
    /// </summary>
    static readonly Lazy<ConsoleHost.Host> Host = new(() => ConsoleHost.Host.Start(() =>
    {
        var builder = MauiApp.CreateBuilder().UseMauiApp<TestApp>();
        var options = new DbContextOptionsBuilder<BionicDbContext>().UseSqlite($"Data Source={Path.Combine(Folder, "device.db")}").Options;
        builder.UseCommonMaui(new() { App = "MiraTor", ApiBaseUrl = "http://127.0.0.1:9/" }, c => c.UseDbContext(_ => new BionicDbContext(options)));
        var app = builder.Build();
        app.Services.UseDalrerenSysanexCommon();
        return app;
    }, Folder, typeof(TestApp).Assembly));
    static IPeripheralAdapter Adapter => Host.Value.Services.GetRequiredKeyedService<IPeripheralAdapter>("BleWinAdapter");
    /// <summary>
    /// Host.Value is read first so the host has started and registered the device before Current is
    /// read.
    /// </summary>
    static SimulatedBionicDevice Device { get { _ = Host.Value; return SimulatedBionicDevice.Current!; } }
    /// <summary>
    /// Shared link; Connected returns it as long as the adapter still reports it connected.
    /// </summary>
    static Peripheral? connected;

    static async Task<Peripheral> Rescan()
    {
        // The scan then starts from a state with no link held by these tests.
        if (connected is not null) await Adapter.DisconnectAsync(connected);
        connected = null;
        // The timeout makes a scan that finds nothing fail after 10 seconds instead of hanging.
        return await Adapter.Scan(Device.Serial).Timeout(TimeSpan.FromSeconds(10)).FirstAsync();
    }

    static async Task<Peripheral> Connected()
    {
        if (connected is not null && Adapter.IsConnected(connected)) return connected;
        var peripheral = await Rescan();
        peripheral.PinCode = Device.Pin;
        await Adapter.ConnectAsync(peripheral);
        return connected = peripheral;
    }

    /// <summary>
    /// Awaiting the observable yields its last value; the timeout bounds replies that never arrive.
    /// </summary>
    static async Task<T> Within<T>(IObservable<T> source) => await source.Timeout(TimeSpan.FromSeconds(20));
    static Task<string> Revision(Peripheral p) => p.GetVariableValueAsync<string>("VAR.BASE_DIS_FIRMWARE_REVISION").WaitAsync(TimeSpan.FromSeconds(10));

    [Fact]
    public async Task Scan_finds_the_device_by_the_serial_its_name_encodes()
    {
        var peripheral = await Rescan();
        Assert.Equal((Device.Serial, SimulatedBionicDevice.AdvertisedName(Device.Serial), Device.Type),
            (peripheral.Id, Device.Name, PeripheralTypeExtensions.FromPeripheral(peripheral)));
        Assert.Equal(AdapterAccessState.Available, await Adapter.RequestAccessAsync());
    }

    [Fact]
    public async Task A_wrong_pin_fails_and_the_right_pin_pairs_and_connects()
    {
        var peripheral = await Rescan();
        // Unpairing first makes the PIN check apply; after the wrong PIN the device must still be
        // unpaired.
        Device.IsPaired = false;
        peripheral.PinCode = "000000";
        await Assert.ThrowsAnyAsync<Exception>(() => Adapter.ConnectAsync(peripheral));
        Assert.False(Device.IsPaired);
        peripheral.PinCode = Device.Pin;
        await Adapter.ConnectAsync(peripheral);
        Assert.True(Device.IsPaired && Adapter.IsConnected(peripheral));
        // Kept so the following tests reuse this link instead of pairing again.
        connected = peripheral;
    }

    [Fact]
    public async Task Firmware_revision_battery_and_a_variable_round_trip()
    {
        var peripheral = await Connected();
        Assert.Equal(Device.FirmwareRevision, await Revision(peripheral));
        Assert.Equal(Device.BatteryLevel, await Adapter.ReadBatteryForPeripheralByIdAsync(peripheral.Id));
        var setting = new Variable("KNEE_STANCE_FLEXION_LEVEL_GROUND");
        setting.Set(42);
        // With confirm the device replies with the value it stored, so 42 must be both confirmed
        // and read back.
        Assert.True(await Within(Adapter.SetVariable(peripheral, setting, confirm: true)));
        Assert.Equal(42, (await Within(Adapter.GetVariable(peripheral, setting.VariableTypeId))).Get<int>());
    }

    [Fact]
    public async Task Answers_the_system_version_report_over_the_bulk_channel()
    {
        var peripheral = await Connected();
        await Revision(peripheral); // the app reads the revision first; that stores the peripheral the report refers to
        var report = (SmartReport)await Within(Adapter.GetReport(peripheral, BionicConstants.Instance.GetConstant("DEVICE_REPORTS.B3C_SYSTEM_VERSION").LongValue()));
        var versions = Device.Versions;
        // The report's metadata fields are filled from the device's installed versions, one field
        // for each firmware type.
        Assert.Equal((versions["MAIN_APP"], versions["BOOTLOADER"], versions["DIAGNOSTIC_APP"], versions["FPGA"]),
            (report.ReportData["MainAppVersion"]?.ToString(), report.ReportData["BootloaderVersion"]?.ToString(),
                report.ReportData["DiagnosticVersion"]?.ToString(), report.ReportData["FPGAPatternVersion"]?.ToString()));
    }

    [Fact]
    public async Task Reboots_into_another_app_mode_and_reports_its_revision()
    {
        var peripheral = await Connected();
        // After the reboot the device reports its BOOTLOADER version; the second reboot returns it
        // to the main app for later tests.
        var rebooted = await Within(Adapter.Reboot(peripheral, "HOST_BOOTLOADER"));
        Assert.True(rebooted.DidReboot);
        Assert.Equal((Device.Versions["BOOTLOADER"], "BOOTLOADER"), (await Revision(peripheral), Device.Mode));
        await Within(Adapter.Reboot(peripheral, "HOST_MAIN_APP"));
        Assert.Equal(Device.Versions["MAIN_APP"], await Revision(peripheral));
    }

    [Fact]
    public async Task Reboot_replies_packed_in_one_buffer_are_each_handled_once()
    {
        var adapter = (BleWinAdapter)Adapter;
        var peripheral = new Peripheral { Id = "packed" }; // not linked: the reboot request fails, and its handler stays for the replies
        var replies = new List<RebootEventArgs>();
        await adapter.RebootAsync(peripheral, "HOST_MAIN_APP", 0, (_, e) => replies.Add(e));
        // A four-byte reboot reply: the reboot command byte, mode byte 1, 0, then the
        // FLAGS_REBOOT_RET flag.
        byte[] Reply(string flag) => [0xB7, 1, 0, (byte)BionicConstants.Instance.GetConstant("FLAGS_REBOOT_RET." + flag).LongValue()];
        // Both replies arrive packed in one buffer; the 5-second wait fails the test if processing
        // hangs.
        await Task.Run(() => adapter.ProcessIncomingBufferAsync(peripheral, [.. Reply("SUPPORTED"), .. Reply("COMPLETE")])).WaitAsync(TimeSpan.FromSeconds(5));
        // The first event comes from the failed request and is skipped; each packed reply must
        // then appear once, SUPPORTED as WillReboot and COMPLETE as DidReboot.
        Assert.Equal([(true, false), (false, true)], replies.Skip(1).Select(e => (e.WillReboot, e.DidReboot)));
    }

    [Fact]
    public async Task A_firmware_upload_changes_the_version_reported_after_the_reboot_to_main()
    {
        var peripheral = await Connected();
        await Within(Adapter.Reboot(peripheral, "HOST_BOOTLOADER"));
        // Keeps the first seven characters of the current main app name, so the new name differs
        // only in its version part.
        var name = Device.Versions["MAIN_APP"][..7] + "0909000"; // the device's main app, version 9.9.0
        // An 18-byte header (14-byte ASCII name, then the body length 500 as a little-endian int
        // at offset 14) followed by 500 body bytes, the layout FinishUpload checks.
        var image = new byte[18 + 500];
        Encoding.ASCII.GetBytes(name).CopyTo(image, 0);
        BitConverter.TryWriteBytes(image.AsSpan(14), 500);
        var bulkType = (ushort)BionicConstants.Instance.GetConstant("BULKTYPE.HOST_MAIN_APP").LongValue();
        await Adapter.UploadBulk(peripheral, new BulkUploadInfo(name, bulkType, image, BufferPostDelay: 5))
            .Timeout(TimeSpan.FromSeconds(20)).LastOrDefaultAsync();
        // The bootloader is still running, so the reported revision is unchanged until the reboot
        // into the main app.
        Assert.Equal(Device.Versions["BOOTLOADER"], await Revision(peripheral));
        await Within(Adapter.Reboot(peripheral, "HOST_MAIN_APP"));
        Assert.Equal(name, await Revision(peripheral));
    }
}

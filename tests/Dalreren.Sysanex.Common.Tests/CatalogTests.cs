/*
 * Checks that catalog lookups by serial and by firmware revision pick the right device and app
 * entries. It also checks that a get-variable packet and a system-version report are built and
 * parsed from catalog ids, and that the magic check rejects a catalog whose version was changed.
 * Every test reads the shared BionicConstants singleton, and the last one also parses fresh copies
 * of the raw resource.
 */
using System.Text;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Dalreren.Sysanex.Common.Utils;
using Xunit;

namespace Dalreren.Sysanex.Common.Tests;

// The embedded constants catalog (Constants/Assets/sysanex.json) read through 002's own code.
public class CatalogTests
{
    private static BionicConstants Catalog => BionicConstants.Instance;

    [Theory]
    [InlineData("HF341234", PeripheralType.Rheo3, "RHEO_KNEE", "RHEO3")]
    [InlineData("749999", PeripheralType.Navii, "RHEO_KNEE", "RKA01")]
    public void SerialFindsDeviceInfoAndType(string serial, PeripheralType type, string device, string platform)
    {
        var info = Catalog.GetDeviceInfo(serial);
        Assert.Equal(type, PeripheralTypeExtensions.FromSerial(serial));
        Assert.Equal(device, info.Name);
        Assert.Equal(platform, info.PlatformName);
    }

    [Theory]
    [InlineData(PeripheralType.PowerKnee, "PKK3MMV0303149", "POWER_KNEE_MAIN_APP", PeripheralAppMode.Main)]
    [InlineData(PeripheralType.Navii, "RKK4MBR0100002", "RHEO_KNEE4_BOOTLOADER", PeripheralAppMode.Bootloader)]
    public void FirmwareRevisionFindsAppAndMode(PeripheralType type, string revision, string app, PeripheralAppMode mode)
    {
        var info = type.AsConstantsDeviceAppInfo(revision);
        Assert.Equal(app, info.Name);
        Assert.Equal(mode, PeripheralAppModeExtensions.FromConstantString(info.DeviceAppModeName));
    }

    [Fact]
    public void GetVariablePacketHasProtocolBytes()
    {
        var id = Catalog.GetConstant("VAR.BASE_BATTERY_LEVEL").LongValue();
        // The first packet byte is the catalog's GET_VARIABLE command, and the rest are compared
        // as a fixed sequence.
        Assert.Equal(0xB0, Catalog.Common.CMD.GET_VARIABLE);
        Assert.Equal(new byte[] { 0xB0, 0x06, 0x11, 0x01, 0x01, 0x00 }, ByteHelper.GetVariableBuffer(id));
        var type = VariableTypes.ById(id)!;
        Assert.True(type.IsInt && type.IsReadable && !type.IsWriteable && type.DataSize == 1);
        Assert.Equal(Catalog.Common.DEVICE.BASE, type.Device);
    }

    [Fact]
    public void SystemVersionReportParsesFromBytes()
    {
        // Two 20-byte NUL-padded ASCII fields, main app first and bootloader second; each
        // 18-character revision gets two NULs, for 40 bytes in all.
        var bulk = Encoding.ASCII.GetBytes("PKK3.MMR.03.00.003".PadRight(20, '\0') + "PKK3.MBR.01.00.001".PadRight(20, '\0'));
        var id = Catalog.GetConstant("DEVICE_REPORTS.PKM_SYSTEM_VERSION").LongValue();
        var report = Assert.IsType<SmartReport>(Report.ReportFromBulk(id, bulk, null));
        Assert.Equal("PKK3.MMR.03.00.003", report.ReportData["MainAppVersion"]);
        // FromName keeps only the version part after the two prefix segments, so
        // "PKK3.MMR.03.00.003" gives "03.00.003".
        Assert.Equal("03.00.003", Firmware.FromName(report.ReportData["MainAppVersion"].ToString()).VersionString);
        Assert.Equal("PKK3.MBR.01.00.001", report.ReportData["BootloaderVersion"]);
        // The bulk holds only two fields, so the report must have no diagnostic entry.
        Assert.False(report.ReportData.ContainsKey("DiagnosticVersion"));
    }

    [Fact]
    public void CatalogWithWrongMagicIsRefused()
    {
        using var stream = typeof(BionicConstants).Assembly.GetManifestResourceStream("Dalreren.Sysanex.Common.Constants.Assets.sysanex.json")!;
        var json = new StreamReader(stream).ReadToEnd();
        Assert.True(Catalog.IsMagicValid());
        Assert.True(BionicConstants.FromJson(json).IsMagicValid());
        // The replace takes effect only if the JSON spells the field exactly this way, and a
        // changed version must fail the magic check.
        Assert.False(BionicConstants.FromJson(json.Replace("\"version\": 1,", "\"version\": 2,")).IsMagicValid());
    }
}

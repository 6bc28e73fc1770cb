/*
 * Describes one firmware image and builds it from a file name that encodes prefix, board, type,
 * distribution and version. FromFile and FromName hand the name to EnrichPropertiesFromRegex. That
 * method maps single letters to the enums through the helper classes and packs the version into
 * one integer, which Major, Minor, Revision and VersionString unpack. Content holds the stored
 * bytes, and ActualContent decodes them from hex text when FileType is HEX.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace Dalreren.Sysanex.Common.Models;

public class Firmware
{
    public Guid Id { get; set; }

    public DateTime Created { get; set; }

    public DateTime Modified { get; set; }

    public string Comment { get; set; }

    /// <summary>
    ///     Human readable firmware name
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    ///     Firmware file name
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    ///     Firmware file type (if the body is HEX)
    /// </summary>
    public string FileType { get; set; }

    /// <summary>
    ///     Firmware file mime type
    /// </summary>
    public string MimeType { get; set; }

    /// <summary>
    ///     Firmware board type:
    ///     <br/>Wireless
    ///     <br/>Main
    ///     <br/>Connector
    ///     <br/>Actuator
    /// </summary>
    public FirmwareBoardType BoardType { get; set; }

    /// <summary>
    ///     Firmware distribution type:
    ///     <br/>Development
    ///     <br/>Release
    ///     <br/>Testing
    ///     <br/>Verification
    /// </summary>
    public FirmwareDistributionType DistributionType { get; set; }

    /// <summary>
    ///     Firmware type:
    ///     <br/>Bootloader
    ///     <br/>Diagnostic app
    ///     <br/>SoftDevice
    ///     <br/>Main app
    ///     <br/>FPGA download
    /// </summary>
    public FirmwareType Type { get; set; }

    /// <summary>Version control hash of the firmware</summary>
    public string VersionControlHash { get; private set; }

    /// <summary>
    /// Set from the first four characters of the parsed name.
    /// </summary>
    public string Prefix { get; set; }
    public int Size { get; set; }

    /// <summary>
    /// Packed as major * 100000 + minor * 1000 + revision, so version 01.02.003 is stored as
    /// 102003.
    /// </summary>
    public int Version { get; set; }

    public string ClientId { get; set; }

    public string AuthorId { get; set; }

    // Virtual reference fields.
    public Client Client { get; set; }

    public User Author { get; set; }

    public List<FirmwareRelease> FirmwareReleases { get; set; } = new();

    public List<FirmwareReleaseFirmware> FirmwaresReleaseFirmwares { get; set; } = new();

    /// <summary>
    /// Unpacks Version. For 1203045, Major is 12, Minor is 3045 / 1000 = 3 and Revision is 45. This
    /// only round-trips while minor stays below 100 and revision below 1000, which the two-digit
    /// and three-digit name fields ensure.
    /// </summary>
    public int Major => Version / 100000;
    public int Minor => (Version - Major * 100000) / 1000;
    public int Revision => (Version - Major * 100000 - Minor * 1000) / 1;

    /// <summary>
    /// Zero-padded to two, two and three digits, so 102003 gives 01.02.003.
    /// </summary>
    public string VersionString => $"{Major:D2}.{Minor:D2}.{Revision:D3}";

    private byte[] content = Array.Empty<byte>();

    /// <summary>
    /// Null becomes an empty array, and every set resets Size to the byte count.
    /// </summary>
    public byte[] Content
    {
        get => content;
        set
        {
            content = value ?? Array.Empty<byte>();
            Size    = content.Length;
        }
    }

    /// <summary>
    /// Not serialized, and recomputed on each read. Hex-typed firmware, in any letter case, is
    /// decoded from its text form; other content comes back as stored.
    /// </summary>
    [JsonIgnore]
    public byte[] ActualContent
    {
        get
        {
            if (FileType?.ToUpper() == "HEX")
            {
                return GetHexContent();
            }
            return Content;
        }
    }

    /// <summary>
    /// Reads Content as text and decodes each pair of hex digits, so the text 0A1B gives the bytes
    /// 0x0A and 0x1B. Whitespace, line breaks, any other non-hex character or an odd length make
    /// Convert.FromHexString throw FormatException.
    /// </summary>
    private byte[] GetHexContent()
    {
        var ms = new MemoryStream(Content) {Position = 0};
        using var reader = new StreamReader(ms);
        return Convert.FromHexString(reader.ReadToEnd());
    }

    public enum FirmwareBoardType
    {
        Unknown    = 0,
        Wireless   = 1,
        Main       = 2,
        Connector  = 3,
        Actuator   = 4
    }

    public enum FirmwareDistributionType
    {
        Unknown      = 0,
        Release      = 1,
        Development  = 2,
        Testing      = 3,
        Verification = 4
    }

    public enum FirmwareType
    {
        Unknown       = 0,
        Bootloader    = 1,
        DiagnosticApp = 2,
        SoftDevice    = 3,
        MainApp       = 4,
        Fpga          = 5,
        Wireless      = 6,
        DeviceProfile = 7,
        VectorInput   = 8
    }

    /// <summary>
    /// Only the name part of the path is parsed, so a bad name throws ArgumentException before the
    /// file is read. For AB12.MBR.01.02.003-abc1.hex the result has BoardType Main, Type
    /// Bootloader, DistributionType Release, Version 102003, hash abc1, FileType HEX and Name
    /// AB12MBR0102003.
    /// </summary>
    public static Firmware FromFile(string fileName)
    {
        var firmwareName = Path.GetFileName(fileName);
        var firmware     = EnrichPropertiesFromRegex(firmwareName, FileNameRegex);
        firmware.FileName = firmwareName;
        firmware.Name     = Regex.Replace(firmwareName, FileNameRegex, "$1$2$3$4$5$6$7");
        firmware.Content  = File.ReadAllBytes(fileName);
        return firmware;
    }

    /// <summary>
    /// Parses the name the same way as the path overload, but uses the given bytes as Content
    /// instead of reading a file.
    /// </summary>
    public static Firmware FromFile(string fileName, byte[] contents)
    {
        var firmwareName = Path.GetFileName(fileName);
        var firmware     = EnrichPropertiesFromRegex(firmwareName, FileNameRegex);
        firmware.FileName = firmwareName;
        firmware.Name     = Regex.Replace(firmwareName, FileNameRegex, "$1$2$3$4$5$6$7");
        firmware.Content  = contents;
        return firmware;
    }

    /// <summary>
    /// Accepts a dotted file name or a compact name. From AB12.MBR.01.02.003-abc1.hex it drops
    /// everything from the first dash, then .hex and all dots, which leaves AB12MBR0102003. That
    /// name rebuilds FileName as AB12.MBR.01.02.003.hex, and VersionControlHash stays empty.
    /// </summary>
    public static Firmware FromName(string firmwareName)
    {
        if (string.IsNullOrEmpty(firmwareName))
        {
            return null;
        }
        firmwareName = firmwareName.Split('-')[0].Replace(".hex", "").Replace(".", "");
        var firmware = EnrichPropertiesFromRegex(firmwareName, NameRegex);
        firmware.FileName = Regex.Replace(firmwareName, NameRegex, "$1.$2$3$4.$5.$6.$7.hex");
        firmware.FileType = "HEX";
        firmware.Name     = firmwareName;
        return firmware;
    }

    /// <summary>
    /// Compact form: four uppercase letters or digits, then the board, type and distribution
    /// letters, then two, two and three version digits. It is anchored only at the start.
    /// </summary>
    private static readonly string NameRegex =
        @"^([A-Z0-9]{4})([A-Z])([A-Z])([A-Z])([0-9]{2})([0-9]{2})([0-9]{3})";

    /// <summary>
    /// Dotted form of the same fields, then an optional dash and lowercase hash (group 9, inside
    /// group 8), then the extension (group 10).
    /// </summary>
    private static readonly string FileNameRegex =
        @"^([A-Z0-9]{4})\.([A-Z])([A-Z])([A-Z])\.([0-9]{2})\.([0-9]{2})\.([0-9]{3})(-([a-z0-9]*))?\.(\w*)$";

    /// <summary>
    /// Shared parser for both name forms. Letters it does not recognise map to Unknown instead of
    /// failing, and each call gets a new Guid.
    /// </summary>
    private static Firmware EnrichPropertiesFromRegex(string firmwareName, string regex)
    {
        var match = Regex.Match(firmwareName, regex);

        if (!match.Success)
        {
            throw new ArgumentException("Bad firmware file name.  Expected match for " + regex);
        }
        var prefix         = match.Groups[1].ToString().ToUpper();
        var boardTypeChar  = match.Groups[2].Value[0];
        var typeChar       = match.Groups[3].Value[0];
        var distTypeChar   = match.Groups[4].Value[0];
        var major          = Convert.ToInt32(match.Groups[5].Value);
        var minor          = Convert.ToInt32(match.Groups[6].Value);
        var revision       = Convert.ToInt32(match.Groups[7].Value);
        // A group that did not take part in the match has an empty Value, so a missing hash gives
        // an empty string.
        var versionControl = match.Groups[9]?.Value ?? "";
        var fileType       = match.Groups[10]?.Value.ToUpper();

        return new()
               {
                   Id                 = Guid.NewGuid(),
                   Prefix             = prefix,
                   BoardType          = FirmwareBoardTypeHelper.FromChar(boardTypeChar),
                   Type               = FirmwareTypeHelper.FromChar(typeChar),
                   DistributionType   = FirmwareDistributionTypeHelper.FromChar(distTypeChar),
                   MimeType           = "application/octet-stream",
                   Version            = major * 100000 + minor * 1000 + revision,
                   VersionControlHash = versionControl,
                   FileType           = fileType,
               };
    }
}

/// <summary>
///     Some boilerplate code for maping chars to enums and back again.
/// </summary>
public static class FirmwareBoardTypeHelper
{
    /// <summary>
    /// Inverse of FromChar. Unknown gives '?'.
    /// </summary>
    public static char GetPrefix(this Firmware.FirmwareBoardType fbt) =>
        fbt switch
        {
            Firmware.FirmwareBoardType.Wireless  => 'W',
            Firmware.FirmwareBoardType.Main      => 'M',
            Firmware.FirmwareBoardType.Connector => 'C',
            Firmware.FirmwareBoardType.Actuator  => 'A',
            _               => '?'
        };

    public static Firmware.FirmwareBoardType FromChar(char c) =>
        c switch
        {
            'W' => Firmware.FirmwareBoardType.Wireless,
            'M' => Firmware.FirmwareBoardType.Main,
            'C' => Firmware.FirmwareBoardType.Connector,
            'A' => Firmware.FirmwareBoardType.Actuator,
            _   => Firmware.FirmwareBoardType.Unknown,
        };
}

/// <inheritdoc ('See FirmwareBoardTypeHelper')/>
public static class FirmwareDistributionTypeHelper
{
    /// <summary>
    /// Distribution types use the letters D, R, T and V, and '?' for Unknown.
    /// </summary>
    public static char GetPrefix(this Firmware.FirmwareDistributionType fbt) =>
        fbt switch
        {
            Firmware.FirmwareDistributionType.Development  => 'D',
            Firmware.FirmwareDistributionType.Release      => 'R',
            Firmware.FirmwareDistributionType.Testing      => 'T',
            Firmware.FirmwareDistributionType.Verification => 'V',
            _               => '?'
        };

    public static Firmware.FirmwareDistributionType FromChar(char c) =>
        c switch
        {
            'D' => Firmware.FirmwareDistributionType.Development,
            'R' => Firmware.FirmwareDistributionType.Release,
            'T' => Firmware.FirmwareDistributionType.Testing,
            'V' => Firmware.FirmwareDistributionType.Verification,
            _   => Firmware.FirmwareDistributionType.Unknown
        };
}

/// <inheritdoc ('See FirmwareBoardTypeHelper')/>
public static class FirmwareTypeHelper
{
    /// <summary>
    /// Only Bootloader has a letter here ('X'); every other type gives '?'.
    /// </summary>
    public static char GetPrefix(this Firmware.FirmwareType fbt) =>
        fbt switch
        {
            Firmware.FirmwareType.Bootloader => 'X',
            _             => '?'
        };

    /// <summary>
    /// The recognised letters are B, D, S, M, W and F. DeviceProfile and VectorInput have no
    /// letter, so parsing never produces them.
    /// </summary>
    public static Firmware.FirmwareType FromChar(char c) =>
        c switch
        {
            'B' => Firmware.FirmwareType.Bootloader,
            'D' => Firmware.FirmwareType.DiagnosticApp,
            'S' => Firmware.FirmwareType.SoftDevice,
            'M' => Firmware.FirmwareType.MainApp,
            'W' => Firmware.FirmwareType.Wireless,
            'F' => Firmware.FirmwareType.Fpga,
            _   => Firmware.FirmwareType.Unknown
        };
}

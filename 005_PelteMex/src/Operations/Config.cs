/*
 * Loads device settings from a JSON file embedded in the assembly and keeps a copy of it in the
 * app's base folder. If no copy exists, the embedded file is written there and used. If the copy
 * on disk has fewer device entries than the embedded one, it is overwritten with the embedded
 * file. Otherwise the disk copy is used. Lookups treat Wearable and RotaryKnee as Linear before
 * searching the settings.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using PelteMex.Utils;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace PelteMex.Operations;

public class Config
{
    [JsonPropertyName("DeviceSettings")]
    public List<DeviceConfigSetting> DeviceConfigSettings { get; set; } = [];

    public static Config FromLocalResourceFile()
    {
        const string resourceName = "Config.json";
        var @namespace = typeof(Config).Namespace;

        var targetPath = Path.Combine(AppSettings.BaseFolder, resourceName);

        // The resource name is qualified by this class's namespace, giving for example
        // "PelteMex.Operations.Config.json"; a missing resource throws instead of returning
        // defaults.
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"{@namespace}.{resourceName}")
                           ?? throw new InvalidOperationException($"{resourceName} not found");

        var localConfig = JsonSerializer.Deserialize<Config>(stream)!;

        if (!File.Exists(targetPath))
        {
            using var targetFile = new FileStream(targetPath, FileMode.Create, FileAccess.Write);
            // Deserializing has already read the stream to its end, so it must be rewound or the
            // copied file would be empty.
            stream.Position = 0;
            stream.CopyTo(targetFile);

            return localConfig;
        }

        var readConfig = new Config();
        using (var targetFile = new FileStream(targetPath, FileMode.Open, FileAccess.ReadWrite))
        {
            targetFile.Position = 0;
            readConfig = JsonSerializer.Deserialize<Config>(targetFile)!;
        }

        // Only the entry counts are compared. A disk file with the same number of entries or more
        // is kept even when its values differ from the embedded ones.
        if (readConfig.DeviceConfigSettings.Count < localConfig.DeviceConfigSettings.Count)
        {
            using var targetFile = new FileStream(targetPath, FileMode.Create, FileAccess.Write);
            stream.Position = 0;
            stream.CopyTo(targetFile);

            return localConfig;
        }

        return readConfig;
    }

    public bool PeripheralSupported(PeripheralType type)
    {
        type = NormalizePeripheralType(type);

        return DeviceConfigSettings.FirstOrDefault(dev => dev.Type == type) is not null;
    }

    public int GetMinimumBatteryLevel(PeripheralType type)
    {
        type = NormalizePeripheralType(type);

        // Falls back to 25 when the normalized type has no entry.
        return DeviceConfigSettings.FirstOrDefault(dev => dev.Type == type)?.MinimumBatteryLevel ?? 25;
    }

    private static PeripheralType NormalizePeripheralType(PeripheralType type)
    {
        return type switch
        {
            PeripheralType.Wearable => PeripheralType.Linear,
            PeripheralType.RotaryKnee => PeripheralType.Linear,
            _ => type
        };
    }

    public class DeviceConfigSetting
    {
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public PeripheralType Type { get; set; }
        public int MinimumBatteryLevel { get; set; }
    }
}

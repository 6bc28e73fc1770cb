/*
 * Media collection of resources, each with a secure URL and free-form metadata; the array and
 * dictionary start empty, not null.
 */
namespace Dalreren.Sysanex.Common.Models;

public sealed class DeviceSettingMetadataMediaCollection
{
  public DeviceSettingMetadataMediaResource[] Resources { get; set; } = Array.Empty<DeviceSettingMetadataMediaResource>();
}

public sealed class DeviceSettingMetadataMediaResource
{
  public string SecureUrl { get; set; }
  public Dictionary<string, object> Metadata { get; set; } = new();
}

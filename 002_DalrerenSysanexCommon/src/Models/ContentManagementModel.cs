/*
 * Small containers for content results and media resources. Their arrays and dictionary start
 * empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Models;

public sealed class ContentManagementResult<T>
{
    public T[] Results { get; set; } = Array.Empty<T>();
}

public sealed class DeviceSettingMetadataMediaCollection
{
    public DeviceSettingMetadataMediaResource[] Resources { get; set; } = Array.Empty<DeviceSettingMetadataMediaResource>();
}

public sealed class DeviceSettingMetadataMediaResource
{
    public string SecureUrl { get; set; }
    public Dictionary<string, object> Metadata { get; set; } = new Dictionary<string, object>();
}

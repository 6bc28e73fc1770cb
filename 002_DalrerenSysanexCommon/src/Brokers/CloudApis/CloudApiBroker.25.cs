using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker
{
    internal sealed partial class ApiJsonContext : JsonSerializerContext;
}

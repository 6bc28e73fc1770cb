/*
 * Serializes notification requests to compact camelCase JSON and reads them back through a
 * source-generated context, so the type metadata is built at compile time; null properties are
 * left out when writing, and NaN or Infinity are accepted as named literals.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Plugin.LocalNotification.Json;

public static class JsonExtensions
{
    public static string ToJson(this List<NotificationRequest> requests)
    {
        return JsonSerializer.Serialize(requests, NotificationJsonContext.Default.ListNotificationRequest);
    }

    public static string ToJson(this NotificationRequest request)
    {
        return JsonSerializer.Serialize(request, NotificationJsonContext.Default.NotificationRequest);
    }

    /// <summary>
    /// Reads with the same context options, so camelCase names written by ToJson map back to
    /// properties; the JSON literal null returns null.
    /// </summary>
    public static T? ToObject<T>(this string jsonText) where T : class
    {
        return JsonSerializer.Deserialize<T>(jsonText, NotificationJsonContext.Default.Options);
    }
}

[JsonSourceGenerationOptions(WriteIndented = false,
    PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals)]
[JsonSerializable(typeof(NotificationRequest))]
[JsonSerializable(typeof(List<NotificationRequest>))]
[JsonSerializable(typeof(NotificationImage))]
internal partial class NotificationJsonContext : JsonSerializerContext
{
}

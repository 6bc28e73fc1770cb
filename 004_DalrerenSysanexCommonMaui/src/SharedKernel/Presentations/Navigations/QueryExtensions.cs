/*
 * Reads typed values from a navigation query dictionary and falls back to a default when a key is
 * missing or its value is null.
 */
namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Presentations.Navigations;

public static class QueryExtensions
{
    public static string GetStringOrDefault(
        this IDictionary<string, object> query,
        string key,
        string defaultValue = "")
    {
        return query.TryGetValue(key, out var raw) && raw is not null
            ? (raw.ToString() ?? string.Empty)
            : defaultValue;
    }

    public static TEnum GetEnumOrDefault<TEnum>(
        this IDictionary<string, object> query,
        string key,
        TEnum defaultValue = default)
        where TEnum : struct, Enum
    {
        if (!query.TryGetValue(key, out var raw) || raw is null)
            return defaultValue;

        // A value already stored as the enum is returned directly. Otherwise its text is parsed:
        // "Left" matches a member named Left, and unparsable text gives the default.
        if (raw is TEnum typed)
            return typed;

        return Enum.TryParse<TEnum>(raw.ToString(), out var parsed)
            ? parsed
            : defaultValue;
    }
}

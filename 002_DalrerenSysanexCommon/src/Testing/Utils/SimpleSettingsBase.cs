namespace Dalreren.Sysanex.Common.Testing.Utils;

/// <summary>
/// Key/value settings of a test; an unknown key reads as null.
/// </summary>
public class SimpleSettingsBase : Dictionary<string, object?>
{
    public object? Get(string key) => TryGetValue(key, out var value) ? value : null;

    public void Set(string key, object? value) => this[key] = value;
}

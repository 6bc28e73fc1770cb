namespace PelteMex.Utils;

public static class DictionaryExtensions
{
    /// <summary>
    /// Adds the key, or replaces its value when the key is already there.
    /// </summary>
    public static void AddOrReplace<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value) =>
        dictionary[key] = value;
}

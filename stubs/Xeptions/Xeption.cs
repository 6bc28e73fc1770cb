// Stand-in for the Xeptions package (not served by any registry here): the base exception
// that the project's exception classes derive from, with the members they call.
using System.Collections;

namespace Xeptions;

public class Xeption : Exception
{
    public Xeption() { }

    public Xeption(string message) : base(message) { }

    public Xeption(string message, Exception? innerException) : base(message, innerException) { }

    public Xeption(string message, Exception? innerException, IDictionary data) : base(message, innerException)
    {
        foreach (DictionaryEntry entry in data)
            Data[entry.Key] = entry.Value;
    }

    /// <summary>Adds the value to the list of values kept under the key in <see cref="Exception.Data"/>.</summary>
    public void UpsertDataList(string key, string value)
    {
        if (Data[key] is List<string> values)
            values.Add(value);
        else
            Data[key] = new List<string> { value };
    }

    /// <summary>Throws this exception when <see cref="Exception.Data"/> holds any entry.</summary>
    public void ThrowIfContainsErrors()
    {
        if (Data.Count > 0)
            throw this;
    }
}

using System.Dynamic;
using System.Text.Json;

namespace Dalreren.Sysanex.Common.Utils;

public class DynamicUtils
{
    private static readonly JsonSerializerOptions JsonSerializerOptions = new()
    {
        WriteIndented = true
    };

    /// <summary>
    /// convert a dictionary to a dynamic object
    /// </summary>
    /// <param name="dict"></param>
    /// <returns></returns>
    public static dynamic DynamicFromDictionary(Dictionary<string, object> dict)
    {
        // The ExpandoObject is filled through its key/value collection interface, so a member name
        // can be any string key.
        dynamic d = new ExpandoObject();
        var dd = (ICollection<KeyValuePair<string, object>>)d;
        foreach (var keyValuePair in dict)
        {
            // Keys come from a Dictionary and so are unique; values are stored as references and
            // not copied.
            dd.Add(keyValuePair);
        }

        return d;
    }

    /// <summary>
    /// A null argument serializes to the text "null" and does not throw.
    /// </summary>
    public static string DynamicToString(dynamic? d)
    {
        // Serialize the expando object to a JSON string and return it.
        string jsonString = JsonSerializer.Serialize(d, JsonSerializerOptions);
        return jsonString;
    }
}

/*
 * Converts between strings and bytes with one process-wide encoding chosen by name.
 */
using System.Text;

namespace Dalreren.Sysanex.Common.Utils;

public static class EncodingUtils
{
    public static string DEFAULT_STRING_ENCODING { get; set; } = Encoding.UTF8.WebName;
    /// <summary>
    /// The encoding is looked up from the name on every access, so setting DEFAULT_STRING_ENCODING
    /// changes all later conversions.
    /// </summary>
    public static Encoding DefaultEncoding => Encoding.GetEncoding(DEFAULT_STRING_ENCODING);

    public static byte[] GetBytes(string str)
    {
        return DefaultEncoding.GetBytes(str);
    }
    public static string GetString(byte[] buffer)
    {
        return DefaultEncoding.GetString(buffer);
    }
    public static string GetString(this byte[] buffer, int index, int count)
    {
        return DefaultEncoding.GetString(buffer, index, count);
    }
}

using System.Globalization;
using System.Text.Json;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models;

/// <summary>
/// Value setters: numbers and bools go to NumValue (with their invariant text in StringValue), text
/// to StringValue, DateTime as JSON text plus epoch milliseconds, byte arrays as "0A-FF" hex pairs,
/// the forms Get&lt;T&gt; and ByteHelper.SetVariableBuffer read back.
/// </summary>
public partial class Variable
{
    public void Set(bool value) => SetNumber(value ? 1 : 0, value.ToString());
    public void Set(sbyte value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(byte value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(short value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(ushort value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(int value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(uint value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(long value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(ulong value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(float value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(double value) => SetNumber(value, value.ToString(CultureInfo.InvariantCulture));
    public void Set(string? value) => StringValue = value;

    public void Set(DateTime value)
    {
        NumValue = DateUtils.DateTimeToEpocMs(value);
        StringValue = JsonSerializer.Serialize(value);
    }

    public void Set<T>(T value)
    {
        switch (value)
        {
            case null: StringValue = null; break;
            case bool b: Set(b); break;
            case string s: Set(s); break;
            case DateTime d: Set(d); break;
            case byte[] bytes: Set(BitConverter.ToString(bytes)); break;
            case IConvertible c: SetNumber(c.ToDouble(CultureInfo.InvariantCulture), Convert.ToString(c, CultureInfo.InvariantCulture)); break;
            default: throw new ArgumentException("Unknown type " + typeof(T));
        }
    }

    private void SetNumber(double number, string text)
    {
        NumValue = number;
        StringValue = text;
    }
}

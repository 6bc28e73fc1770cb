using System.Globalization;

namespace Dalreren.Sysanex.Common.Utils;

/// Evaluates expressions primarily consisting of objects datatype
/// and constant names along with basic c++ style operators for bitwize and mathematical evaluations
/// All constants are specifed by an name doted with a category
/// category has to be constant eg OP_State.On or Result.Success
/// 
/// eg. 10 + 12  
/// eg. Result.Success + OP_State.On
/// eg. OP_State.Off << 3 | UserLevel.Admin
public class ExpressionEvaluator
{
    /// <summary>
    /// Wraps every failure, including a missing dot-constant resolver, in ArithmeticException with
    /// the source text in the message.
    /// </summary>
    public long Evaluate(ReadOnlySpan<char> expression,Func<ReadOnlySpan<char>,long> fnGetDotConstant = null)
    {
        try
        {
            return LongValueFromString(expression, fnGetDotConstant);
        }
        catch (Exception e)
        {
            throw new ArithmeticException($"Unable to evaluate:{expression.ToString()}:" + e.Message);
        }
    }

    #region Tools

    /// <summary>
    /// Maps internal numeric constants
    /// </summary>
    public Dictionary<string, long> NumericConstants { get; } =
        new()
        {
            { "INT8_MAX", sbyte.MaxValue },
            { "INT8_MIN", sbyte.MinValue },
            { "UINT8_MAX", byte.MaxValue },
            { "UINT8_MIN", byte.MinValue },
            { "INT16_MAX", Int16.MaxValue },
            { "INT16_MIN", Int16.MinValue },
            { "UINT16_MAX", UInt16.MaxValue },
            { "UINT16_MIN", UInt16.MinValue },
            { "INT32_MAX", Int32.MaxValue },
            { "INT32_MIN", Int32.MinValue },
            { "UINT32_MAX", UInt32.MaxValue },
            { "UINT32_MIN", UInt32.MinValue },
            { "REAL32_MAX", (long)(Math.Pow(2, 24) - 1) },
            { "REAL32_MIN", (long)(-Math.Pow(2, 24)) },
            { "REAL64_MAX", (long)(Math.Pow(2, 52) - 1) },
            { "REAL64_MIN", (long)(-Math.Pow(2, 52)) }
        };

    #endregion

    #region Operators

    /// <summary>
    /// Basic operators for when evaluating expressions.
    /// Operates on longs
    /// </summary>
    public const string OP_Mult = "*";

    public const string OP_Div = "/";
    public const string OP_Remainder = "%";
    public const string OP_Plus = "+";
    public const string OP_Minus = "-";
    public const string OP_BitwizeLeftShift = "<<";
    public const string OP_BitwizeRightShift = ">>";
    public const string OP_BitwizeAND = "&";
    public const string OP_BitwizeXOR = "^";
    public const string OP_BitwizeOR = "|";

    /// <summary>
    /// This switch repeats the names in NumericConstants, and parsing reads only this switch, so
    /// both lists must be changed together.
    /// </summary>
    private static long GetNumericConstant(ReadOnlySpan<char> stringValue)
    {
        return stringValue switch
        {
            "INT8_MAX" => 127,
            "INT8_MIN" => -128,
            "UINT8_MAX" => 255,
            "UINT8_MIN" => 0,

            "INT16_MAX" => 32767,
            "INT16_MIN" => -32768,

            "UINT16_MAX" => 65535,
            "UINT16_MIN" => 0,

            "INT32_MAX" => 2147483647,
            "INT32_MIN" => -2147483648,

            "UINT32_MAX" => 4294967295,
            "UINT32_MIN" => 0,

            "REAL32_MAX" => (long)(Math.Pow(2, 24) - 1),
            "REAL32_MIN" => (long)(-Math.Pow(2, 24)),
            "REAL64_MAX" => (long)(Math.Pow(2, 52) - 1),
            "REAL64_MIN" => (long)(-Math.Pow(2, 52)),

            _ => throw new ArgumentException($"'{stringValue.ToString()}'")
        };
    }

    private static long Operate(string o, long a, long b)
    {
        return
            o switch
            {
                OP_Mult => a * b,
                OP_Div => b == 0 ? long.MaxValue : a / b,
                OP_Remainder => a % b,
                OP_Plus => a + b,
                OP_Minus => a - b,
                OP_BitwizeLeftShift => a << (int)b,
                OP_BitwizeRightShift => a >> (int)b,
                OP_BitwizeAND => a & b,
                OP_BitwizeXOR => a ^ b,
                OP_BitwizeOR => a | b,
                _ => throw new ArgumentException("Unknown operator " + o)
            };
    }

    /// <summary>
    /// Operators are tried in this order and split at the last binary occurrence, so earlier entries bind
    /// loosest; "|" comes before "&amp;", so "1 | 2 &amp; 3" evaluates as 1 | (2 &amp; 3).
    /// </summary>
    readonly static string[] AllOperators = [OP_BitwizeOR,
        OP_BitwizeXOR,
        OP_BitwizeAND, OP_BitwizeLeftShift, OP_BitwizeRightShift,
        OP_Plus, OP_Minus, OP_Remainder,
        OP_Mult, OP_Div];

    private static int FindBinaryOperator(ReadOnlySpan<char> s, string op)
    {
        int pos = s.LastIndexOf(op.AsSpan());
        while (pos >= 0)
        {
            var left = s[..pos].TrimEnd();
            if (left.Length > 0 && !"|^&<>+-%*/".Contains(left[^1]))
            {
                return pos;
            }
            pos = s[..pos].LastIndexOf(op.AsSpan());
        }
        return -1;
    }

    #endregion

    private long LongValueFromString(ReadOnlySpan<char> input,Func<ReadOnlySpan<char>,long> fnGetDotConstant = null)
    {
        var stringValue = input.Trim();
        // Plain integers are accepted before any operator split, so "12" never reaches the
        // operator loop.
        if (long.TryParse(stringValue,out var i))
        {
            return i;
        }

        foreach (var op in AllOperators)//Handle operators
        {
            int operatorPos = FindBinaryOperator(stringValue, op);
            if (operatorPos >= 0)
            {
                // Splitting at the last binary occurrence makes same-level operators group to the left:
                // "10 - 2 - 3" becomes (10 - 2) - 3 = 5.
                ReadOnlySpan<char> ls = stringValue[..operatorPos];
                ReadOnlySpan<char> rs = stringValue[(operatorPos + op.Length)..];
                long l = LongValueFromString(ls,fnGetDotConstant);
                long r = LongValueFromString(rs,fnGetDotConstant);
                return Operate(op, l, r);
            }
        }

        // A leading sign left after the operator split applies only to its single operand.
        if (stringValue.StartsWith("-"))//Handle neg token
        {
            return -LongValueFromString(stringValue[1..],fnGetDotConstant);
        }
        if (stringValue.StartsWith("+"))//Handle plus token
        {
            return LongValueFromString(stringValue[1..],fnGetDotConstant);
        }
        // The dot check comes after the operator split, so "A.B | C.D" is first split at "|" and
        // each side goes to the resolver separately.
        if (stringValue.Contains(".", StringComparison.OrdinalIgnoreCase))
        {
            if (fnGetDotConstant == null)
            {
                throw new Exception("No fnGetDotConstant!");
            }
            return fnGetDotConstant(stringValue);
        }
        // Hex and binary prefixes are reached only when the text has no operator characters and no
        // dot.
        if (stringValue.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
        {
            return long.Parse(stringValue[2..], NumberStyles.HexNumber);
        }

        if (stringValue.StartsWith("0b", StringComparison.OrdinalIgnoreCase))
        {
            return (long)BaseConverter.String2Dec(stringValue.ToString().ToUpper().Replace("0B", ""), 2);
        }

        return GetNumericConstant(stringValue);
    }
}

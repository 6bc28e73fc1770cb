/*
 * Reads JSON longs that may arrive as numbers or as strings, for Constant's Min, Max and Default.
 * Strings are tried as hex when they contain 0x, then as decimal, then matched against a fixed set
 * of limit names; anything else throws JsonException. Writing is not supported, so these
 * properties can be read but not written back.
 */
using System.Numerics;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Constants;

public class ConstantConverter : JsonConverter<long>
{
    public override long Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.String)
        {
            // UTF-8 never takes fewer bytes than characters, so ValueSpan.Length chars are enough
            // room for CopyString.
            var stringSpan = new Span<char>(new char[reader.ValueSpan.Length]);
            reader.CopyString(stringSpan);

            if (((ReadOnlySpan<char>)stringSpan).Contains(@"0x", StringComparison.OrdinalIgnoreCase))
            {
                // The first two characters are dropped as the prefix: "0x1F" becomes "1F" and
                // returns 31; HexNumber accepts either letter case.
                return long.Parse(stringSpan[2..], System.Globalization.NumberStyles.HexNumber);
            }
            // Plain decimals, including negatives such as "-5", return here before any name is
            // compared.
            if (long.TryParse(stringSpan, out var parsedValue))
            {
                return parsedValue;
            }
            // Handle the values "INT8_MIN", "INT8_MAX"
            if (stringSpan.SequenceEqual("INT8_MAX".AsSpan()))
            {
                return 0x7F;
            }
            if (stringSpan.SequenceEqual("INT8_MIN".AsSpan()))
            {
                return -0x80;
            }
            if (stringSpan.SequenceEqual("UINT8_MAX".AsSpan()))
            {
                return 0xFF;
            }
            if (stringSpan.SequenceEqual("UINT8_MIN".AsSpan()))
            {
                return 0;
            }
            if (stringSpan.SequenceEqual("INT16_MAX".AsSpan()))
            {
                return 0x7FFF;
            }
            if (stringSpan.SequenceEqual("INT16_MIN".AsSpan()))
            {
                return -0x8000;
            }
            if (stringSpan.SequenceEqual("UINT16_MAX".AsSpan()))
            {
                return 0xFFFF;
            }
            if (stringSpan.SequenceEqual("UINT16_MIN".AsSpan()))
            {
                return 0;
            }
            if (stringSpan.SequenceEqual("INT32_MAX".AsSpan()))
            {
                return (long)0x7FFFFFFF;
            }
            if (stringSpan.SequenceEqual("INT32_MIN".AsSpan()))
            {
                return -(long)0x80000000;
            }
            if (stringSpan.SequenceEqual("UINT32_MAX".AsSpan()))
            {
                return (long)0xFFFFFFFF;
            }
            if (stringSpan.SequenceEqual("UINT32_MIN".AsSpan()))
            {
                return 0;
            }
            if (stringSpan.SequenceEqual("REAL32_MAX".AsSpan()))
            {
                // The REAL limits are bounds from powers of two: REAL32_MAX is 2^24 - 1 = 16777215
                // and REAL32_MIN is -16777216; REAL64 uses 2^52 the same way.
                return (long)(Math.Pow(2, 24) - 1);
            }
            if (stringSpan.SequenceEqual("REAL32_MIN".AsSpan()))
            {
                return (long)(-Math.Pow(2, 24));
            }
            if (stringSpan.SequenceEqual("REAL64_MAX".AsSpan()))
            {
                return (long)(Math.Pow(2, 52) - 1);
            }
            if (stringSpan.SequenceEqual("REAL64_MIN".AsSpan()))
            {
                return (long)(-Math.Pow(2, 52));
            }
            // Any other string ends here, including lower-case names, since the name comparisons
            // are case-sensitive.
            throw new JsonException("Something went wrong");
        }
        if (reader.TokenType == JsonTokenType.Number)
        {
            // GetInt64 throws for fractional or out-of-range numbers, so 1.5 is rejected, not
            // truncated.
            return reader.GetInt64();
        }
        // Any other token, such as null or a boolean, is rejected.
        throw new JsonException("");
    }

    public override void Write(Utf8JsonWriter writer, long value, JsonSerializerOptions options)
    => throw new NotSupportedException();
}

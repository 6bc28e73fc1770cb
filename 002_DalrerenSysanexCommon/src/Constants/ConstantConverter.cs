/*
 * Reads a long from JSON for the Constant properties marked with this converter. The value may be
 * a number token or a string, and a string may hold hex, decimal or a named integer limit. Writing
 * is not supported, so the converter works only for deserialization.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Constants;

public class ConstantConverter : JsonConverter<long>
{
    public override long Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.String)
        {
            // Sized by the raw UTF-8 byte count, which is enough room for the characters
            // CopyString writes.
            Span<char> charBuffer = stackalloc char[reader.ValueSpan.Length];
            reader.CopyString(charBuffer);

            // Matches "0x" in any letter case. The two-char prefix is sliced off because HexNumber
            // parsing does not accept it; for example, "0x1F" gives 31.
            if (charBuffer.Contains("0x", StringComparison.OrdinalIgnoreCase))
            {
                return long.Parse(charBuffer[2..], NumberStyles.HexNumber);
            }                
            else if (long.TryParse(charBuffer, out long parsedValue))
            {
                // Plain decimal text, for example "42", gives 42.
                return parsedValue;
            }
            else
            {
                // Named limits map to fixed values. For example, "UINT16_MAX" gives 65535,
                // "REAL32_MAX" gives 2^24-1 = 16777215, and "REAL32_MIN" gives -16777216. Any
                // other text throws a JsonException.
                return charBuffer switch
                {
                    _ when charBuffer.SequenceEqual("INT8_MAX".AsSpan()) => 127,
                    _ when charBuffer.SequenceEqual("INT8_MIN".AsSpan()) => -128,
                    _ when charBuffer.SequenceEqual("UINT8_MAX".AsSpan()) => 255,
                    _ when charBuffer.SequenceEqual("UINT8_MIN".AsSpan()) => 0,

                    _ when charBuffer.SequenceEqual("INT16_MAX".AsSpan()) => 32_767,
                    _ when charBuffer.SequenceEqual("INT16_MIN".AsSpan()) => -32_768,
                    _ when charBuffer.SequenceEqual("UINT16_MAX".AsSpan()) => 65_535,
                    _ when charBuffer.SequenceEqual("UINT16_MIN".AsSpan()) => 0,

                    _ when charBuffer.SequenceEqual("INT32_MAX".AsSpan()) => 2_147_483_647,
                    _ when charBuffer.SequenceEqual("INT32_MIN".AsSpan()) => -2_147_483_648,
                    _ when charBuffer.SequenceEqual("UINT32_MAX".AsSpan()) => 4_294_967_295,
                    _ when charBuffer.SequenceEqual("UINT32_MIN".AsSpan()) => 0,

                    _ when charBuffer.SequenceEqual("REAL32_MAX".AsSpan()) => (long)(Math.Pow(2, 24 ) - 1),
                    _ when charBuffer.SequenceEqual("REAL32_MIN".AsSpan()) => (long)(Math.Pow(2, 24) * -1),
                    _ when charBuffer.SequenceEqual("REAL64_MAX".AsSpan()) => (long)(Math.Pow(2, 52) - 1),
                    _ when charBuffer.SequenceEqual("REAL64_MIN".AsSpan()) => (long)(Math.Pow(2, 52) * -1),
                    _ => throw new JsonException("Something went wrong"),
                };
            }
        }
        else if (reader.TokenType == JsonTokenType.Number)
        {
            // GetInt64 throws if the number has a fraction or does not fit in a long.
            return reader.GetInt64();
        }
        // Any token other than a string or a number, such as null or true, is rejected.
        throw new JsonException("");
    }

    public override void Write(Utf8JsonWriter writer, long value, JsonSerializerOptions options)
    {
        // Serializing a Constant with this converter throws.
        throw new NotSupportedException();
    }
}

/*
 * Reads a JSON value into a string whether it was written as a string or as an integer. Writing is
 * not supported.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Constants;

public class ValueConverter : JsonConverter<string>
{
    public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.String)
        {
            // Booleans, arrays and objects raise JsonException here.
            if (reader.TokenType != JsonTokenType.Number)
                throw new JsonException();
            // For example, 42 becomes "42". GetInt64 throws for a number such as 1.5 or one
            // outside the long range.
            return reader.GetInt64().ToString();
        }
        // ValueSpan holds the raw bytes, so escapes such as \n stay as written rather than being
        // unescaped.
        ReadOnlySpan<byte> valueSpan = reader.ValueSpan;
        return Encoding.UTF8.GetString(valueSpan);
    }
    
    public override void Write(Utf8JsonWriter writer, [NotNull] string value, JsonSerializerOptions options)
    { 
        // Writing always throws, so any property using this converter can only be deserialized.
        throw new NotSupportedException();
    }
}

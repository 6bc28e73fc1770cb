/*
 * ReportEntryDef describes one field in a device's binary report and decodes it. The Datatype
 * string selects how many bytes to read and how to read them. Numeric results become raw *
 * MultFactor + AddFactor. Callers pass one index by ref through a sequence of definitions, so the
 * order of the definitions must match the byte layout of the buffer. ColumnDef and MetadataDef
 * only tell row fields apart from header fields. GetCSDataType gives table columns their CLR type.
 */
namespace Dalreren.Sysanex.Common.Models.Reports
{
    using System;
    using System.Text;
    using Dalreren.Sysanex.Common.Utils;
    using Dalreren.Sysanex.Common.Constants;

    namespace Smart
    {
        /// <summary>
        /// Adds no members. SmartReport decodes these once per table row.
        /// </summary>
        public class ColumnDef : ReportEntryDef
        {
        }

        /// <summary>
        /// Adds no members. SmartReport decodes these once, before any rows, with row number 0.
        /// </summary>
        public class MetadataDef : ReportEntryDef
        {
        }

        public class ReportEntryDef
        {
            public string Name { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// A type name, optionally followed by ':' and a suffix. The ENUM forms need a constant
            /// key after the colon, for example "ENUM_NAME:key".
            /// </summary>
            public string Datatype { get; set; }
            public int Index { get; set; }
            /// <summary>
            /// The byte count used by TEXT, BUFFER and ENUM. Each VARVECTOR decode overwrites it
            /// with the size read from the buffer.
            /// </summary>
            public int Length { get; set; }
            public string Format { get; set; } = "";
            /// <summary>
            /// With the default of 1 and an AddFactor of 0, values pass through unscaled.
            /// </summary>
            public double MultFactor { get; set; } = 1;
            public double AddFactor { get; set; }

            /// <summary>
            /// Every ENUM form maps to string, whatever its byte width. The other types are matched
            /// on the text before the first colon. An unknown type throws ArgumentException.
            /// </summary>
            public Type GetCSDataType()
            {
                if (this.Datatype.StartsWith("ENUM"))
                    return typeof(string);

                return this.Datatype.Split(':')[0] switch
                {
                    "TEXT" => typeof(string),
                    "BUFFER" => typeof(byte[]),
                    "VARVECTOR" => typeof(byte[]),
                    "DATETIME32" => typeof(DateTime),
                    "DATETIME64" => typeof(DateTime),
                    "UINT64" => typeof(ulong),
                    "INT64" => typeof(long),
                    "UINT32" => typeof(uint),
                    "INT32" => typeof(int),
                    "UINT16" => typeof(ushort),
                    "INT16" => typeof(short),
                    "UINT8" => typeof(byte),
                    "INT8" => typeof(sbyte),
                    "BOOL" => typeof(bool),
                    "REAL32" => typeof(float),
                    "REAL64" => typeof(double),
                    "#ROW" => typeof(ushort),
                    "ROW#" => typeof(ushort),
                    _ => throw new ArgumentException("Don't know how to handle " + this.Datatype)
                };
            }

            public override int GetHashCode()
            {
                // Suggested by the C# reference magazine:
                var hash = 17;
                // CRC16Utils.SafeCRC16 is applied to each of the four strings, and the results are
                // folded in one after another with the integer fields.
                hash = hash * 23 + CRC16Utils.SafeCRC16(Name);
                hash = hash * 23 + CRC16Utils.SafeCRC16(Description);
                hash = hash * 23 + CRC16Utils.SafeCRC16(Datatype);
                hash = hash * 23 + CRC16Utils.SafeCRC16(Format);
                hash = hash * 23 + Index;
                hash = hash * 23 + Length;
                // The casts truncate toward zero, so MultFactor values of 0.5 and 0.9 both add 0
                // to the hash.
                hash = hash * 23 + (int) MultFactor;
                hash = hash * 23 + (int) AddFactor;
                return hash;
            }

            /// <summary>
            /// Reads one value at idx, advances idx by the bytes consumed, and returns both the
            /// value and its display text. When a read fails (for example, past the end of the
            /// buffer), the exception comes before idx moves, so the caller's index stays where it
            /// was. rowNumber is used only by the row-number pseudo types.
            /// </summary>
            public (object value, string formatted) ToObjectFromBuffer(byte[] buffer, ref int idx, int rowNumber)
            {
                if (this.Datatype == "TEXT")
                {
                    // Wicked stuff here, we have a string, but
                    // has the device really zero terminated it, ugh
                    // we need to formulate an empty destination string
                    // and copy the length, that accounts for a truncated string
                    // in most cases
                    string m = EncodingUtils.GetString(buffer, idx, Length);
                    // Strip ending \0
                    m = m.TrimEnd('\0');

                    // Check if not all characters are in standard ASCII set
                    // in this case the string is probably invalid, flag it as such
                    // so we don't crash during json rendering
                    for (int i = 0; i < m.Length; i++)
                    {
                        // Casting a char to byte keeps its low 8 bits. Only trailing '\0'
                        // characters were trimmed, so an embedded '\0' also fails this check.
                        byte b = (byte)m[i];
                        if (b < 32 || b > 126)
                        {
                            // Not a standard ASCII character, 
                            m = new string('?', Length);
                            break;
                        }
                    }
                    
                    // The index moves by the full declared Length, no matter how much was trimmed.
                    idx += Length;
                    return (m, m);
                }

                if (this.Datatype == "BUFFER")
                {
                    // Produces hyphen-separated hex pairs: the bytes 0x01, 0xAB become "01-AB".
                    var s = BitConverter.ToString(buffer, idx, Length);
                    idx += Length;
                    return (s, s);
                }

                // Layout is a 4-byte variable id, then a 2-byte element count, then the elements.
                // With a count of 3 and a DataSize of 4, Length becomes 4 + 2 + 12 = 18. The whole
                // span is returned as hex.
                if (Datatype.StartsWith("VARVECTOR"))
                {
                    // Workaround for the bad definition of the variable vector max max length of 50 
                    // in the variablevectorlength.
                    Variable variableNameAndType = new Variable(BitConverter.ToUInt32(buffer, idx));
                    UInt16 max_length = BitConverter.ToUInt16(buffer, idx + 4);
                    this.Length = 4 + 2 + max_length * variableNameAndType.VariableType.DataSize;
                    var s = BitConverter.ToString(buffer, idx, Length);

                    idx += Length;
                    return (s, s);
                }

                if (this.Datatype == "DATETIME32")
                {
                    // A count of seconds since 1970-01-01, scaled before conversion. A null Format
                    // falls back to general formatting.
                    var dtRaw64 = (UInt32)BitConverter.ToUInt32(buffer, idx) * this.MultFactor + this.AddFactor;
                    idx += 4;
                    var dt = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(dtRaw64);
                    var txt = dt.ToString(this.Format ?? "");
                    return (dt, txt);
                }

                if (this.Datatype == "DATETIME64")
                {
                    // Same as DATETIME32, but an 8-byte count of milliseconds.
                    var dtRaw64 = BitConverter.ToUInt64(buffer, idx) * this.MultFactor + this.AddFactor;
                    idx += 8;
                    var dt = new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds(dtRaw64);
                    return (dt, dt.ToString(Format));
                }

                if (this.Datatype == "UINT64")
                {
                    var v = BitConverter.ToUInt64(buffer, idx);
                    // The scaling goes through double, so values above 2^53 can lose low-order
                    // digits.
                    v = (UInt64) (v * this.MultFactor + this.AddFactor);
                    idx += 8;
                    return (v, v.ToString(Format));
                }

                if (this.Datatype == "INT64")
                {
                    var v = BitConverter.ToInt64(buffer, idx);
                    v = (Int64) (v * this.MultFactor + this.AddFactor);
                    idx += 8;
                    return (v, v.ToString(Format));
                }
                
                if (this.Datatype == "UINT32")
                {
                    // Widened to long, so a negative AddFactor can give a negative result.
                    long v = BitConverter.ToUInt32(buffer, idx);
                    // Any fraction is truncated toward zero: a raw value of 7 with MultFactor 0.5
                    // gives 3.5, which becomes 3.
                    v = (Int64) (v * this.MultFactor + this.AddFactor);
                    idx += 4;
                    return (v, v.ToString(Format));
                }

                if (this.Datatype == "INT32")
                {
                    long v = BitConverter.ToInt32(buffer, idx);
                    v = (Int64) (v * this.MultFactor + this.AddFactor);
                    idx += 4;
                    return (v, v.ToString(Format));
                }

                if (this.Datatype == "INT16")
                {
                    long v = BitConverter.ToInt16(buffer, idx);
                    v = (Int64) (v * this.MultFactor + this.AddFactor);
                    idx += 2;
                    return (v, v.ToString(Format));
                }

                if (this.Datatype == "UINT16")
                {
                    long v = BitConverter.ToUInt16(buffer, idx);
                    v = (Int64) (v * this.MultFactor + this.AddFactor);
                    idx += 2;
                    return (v, v.ToString(Format));
                }

                if (this.Datatype == "UINT8")
                {
                    long v = buffer[idx];
                    v = (Int64) (v * this.MultFactor + this.AddFactor);
                    idx += 1;
                    return (v, v.ToString(Format));
                }

                if (this.Datatype == "INT8")
                {
                    long v = (sbyte) buffer[idx];
                    v = (Int64) (v * this.MultFactor + this.AddFactor);
                    idx += 1;
                    return (v, v.ToString(Format));
                }
                
                if (this.Datatype == "BOOL")
                {
                    // Any nonzero byte is true. The text is "True" or "False", and Format is
                    // ignored.
                    var v = buffer[idx] > 0;
                    idx += 1;
                    return (v, v.ToString());
                }

                if (this.Datatype == "REAL32")
                {
                    // The float is widened to double before scaling, and any fraction is kept.
                    var v = this.MultFactor * BitConverter.ToSingle(buffer, idx) + this.AddFactor;
                    idx += 4;
                    return (v, v.ToString(Format));
                }

                if (this.Datatype == "REAL64")
                {
                    var v = this.MultFactor * BitConverter.ToDouble(buffer, idx) + this.AddFactor;
                    idx += 8;
                    return (v, v.ToString(Format));
                }

                if (this.Datatype is "#ROW" or "ROW#")
                {
                    // Consumes no bytes. With rowNumber 4, MultFactor 1 and AddFactor 1, the value
                    // is 5.
                    var v = (Int64) (this.MultFactor * rowNumber + this.AddFactor);
                    return (v, v.ToString(Format));
                }

                if (this.Datatype.StartsWith("ENUM"))
                {
                    uint value;
                    // The width comes from Length: 2 or 4 bytes, and any other Length reads one
                    // byte.
                    if (Length == 2)
                    {
                        value = (uint) (this.MultFactor * BitConverter.ToUInt16(buffer, idx) + this.AddFactor);
                        idx += 2;
                    }
                    else if (Length == 4)
                    {
                        value = (uint) (this.MultFactor * BitConverter.ToUInt32(buffer, idx) + this.AddFactor);
                        idx += 4;
                    }
                    else
                
                    {
                        value = (uint) (this.MultFactor * buffer[idx] + this.AddFactor);
                        idx += 1;
                    }

                    // Takes the text after the first colon. If there is no colon, this throws
                    // after idx has already advanced.
                    var enumKey = Datatype.Split(new[] {':'})[1];
                    // Returns null when the key and value match no constant. In that case the text
                    // falls back to the formatted number.
                    var constant = BionicConstants.Instance.GetConstant(enumKey, value);
                    if (constant != null)
                    {
                        // ENUM_NAME gives the name and ENUM_DESCRIPTION gives the description.
                        // "ENUM:" gives "Name(Description)". Any other ENUM prefix gives a
                        // detailed form, where a value of 10 shows as "valueHex:0xa".
                        if (this.Datatype.StartsWith("ENUM_NAME:"))
                            return (value, constant.Name);
                        else if (this.Datatype.StartsWith("ENUM_DESCRIPTION:"))
                            return (value, constant.Description);
                        else if (this.Datatype.StartsWith("ENUM:"))
                            return (value, constant.Name + "(" + constant.Description + ")");
                        else
                            return (value, constant.Name + " (desc:" + constant.Description + ", value:" + value + ", valueHex:0x" + value.ToString("x") + ")");
                    }
                    else
                    {
                        return (value, value.ToString(Format));
                    }
                }

                // Unrecognised types throw without moving idx.
                throw new ArgumentException("Don't know how to handle " + Datatype);
            }
        }
    }
}

/*
 * Describes the binary layout of a device report and decodes its fields. SmartReportDef groups the
 * report and table texts with ordered lists of metadata and column entry definitions; SmartReport
 * reads the metadata entries once and the column entries once per row. Each ReportEntryDef has a
 * Datatype string that decides how many bytes ToObjectFromBuffer consumes and how they become a
 * value and a display string, with numbers scaled as value * MultFactor + AddFactor. GetCSDataType
 * maps the same strings to CLR types for table columns. Both classes override GetHashCode by
 * folding CRC16 values of their strings together with the numeric fields.
 */
using Microsoft.EntityFrameworkCore;
using Dalreren.Sysanex.Common.Services.IOServices;
using System;
using System.Collections.Generic;
using System.Text;
using Dalreren.Sysanex.Common.Utils;
using Dalreren.Sysanex.Common.Constants;


namespace Dalreren.Sysanex.Common.Models.Reports.Smart;

public class SmartReportDef
{
    public string ReportName { get; set; }
    public string ReportDescription { get; set; }
    public string TableName { get; set; }
    public string TableDescription { get; set; }
    public List<MetadataDef> MetadataDefs { get; set; }
    public List<ColumnDef> ColumnDefs { get; set; }

    public override int GetHashCode()
    {
        // The hash starts at 17 and each field is folded in as hash * 23 + part; in the default
        // unchecked context, int overflow wraps around.
        int hash = 17;
        hash = hash * 23 + CRC16Utils.SafeCRC16(ReportName);
        hash = hash * 23 + CRC16Utils.SafeCRC16(ReportDescription);
        hash = hash * 23 + CRC16Utils.SafeCRC16(TableName);
        hash = hash * 23 + CRC16Utils.SafeCRC16(TableDescription);
        // A null list still multiplies by 23, while an empty list leaves the hash unchanged, so
        // the two hash differently; entries are folded in order, so reordering them changes the
        // hash.
        if (MetadataDefs == null)
            hash *= 23;
        else
            foreach (var d in MetadataDefs)
                hash = hash * 23 + (d != null ? d.GetHashCode() : 0);

        if (ColumnDefs == null)
            hash *= 23;
        else
            foreach (var d in ColumnDefs)
                hash = hash * 23 + (d != null ? d.GetHashCode() : 0);

        return hash;
    }
}

/// <summary>
/// Adds no members; it is a distinct type only so that SmartReportDef can keep column entries apart
/// from metadata entries.
/// </summary>
public class ColumnDef : ReportEntryDef
{
}

public class MetadataDef : ReportEntryDef
{
}

public class ReportEntryDef
{
    /// <summary>
    /// _col_9 
    /// 
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// pump empty time
    /// 
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// TEXT, BUFFER, 
    /// DATETIME32, DATETIME64, 
    /// UINT64,INT64, UINT32, INT32, INT16, UINT16, UINT8, INT8, BOOL, 
    /// REAL32, REAL64, 
    /// ROW#, #ROW, ENUM_NAME:GAIT_EVENT, ENUM:BT_CONN_STATE 
    /// </summary>
    public string Datatype { get; set; }

    /// <summary>
    /// order withing table 
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// length in bytes of this field 
    /// 
    /// </summary>
    public int Length { get; set; }

    /// <summary>
    /// Used as the ToString format for numbers and dates; the empty default gives the general
    /// format.
    /// </summary>
    public string Format { get; set; } = "";

    /// <summary>
    /// With the default of 1 and an AddFactor of 0, raw values pass through unscaled.
    /// </summary>
    public double MultFactor { get; set; } = 1;

    public double AddFactor { get; set; }

    /// <summary>
    /// Any Datatype that starts with ENUM maps to string, because its display is a constant's text;
    /// ROW# and #ROW map to ushort; an unknown name throws.
    /// </summary>
    public Type GetCSDataType()
    {
        if (Datatype.StartsWith("ENUM"))
            return typeof(string);

        switch (Datatype)
        {
            case "TEXT":
                return typeof(string);
            case "BUFFER":
                return typeof(byte[]);
            case "DATETIME32":
                return typeof(DateTime);
            case "DATETIME64":
                return typeof(DateTime);
            case "UINT64":
                return typeof(ulong);
            case "INT64":
                return typeof(long);
            case "UINT32":
                return typeof(uint);
            case "INT32":
                return typeof(int);
            case "UINT16":
                return typeof(ushort);
            case "INT16":
                return typeof(short);
            case "UINT8":
                return typeof(byte);
            case "INT8":
                return typeof(sbyte);
            case "BOOL":
                return typeof(bool);
            case "REAL32":
                return typeof(float);
            case "REAL64":
                return typeof(double);
            case "#ROW":
                return typeof(ushort);
            case "ROW#":
                return typeof(ushort);
            default:
                throw new ArgumentException("Don't know how to handle " + Datatype);
        }
    }

    public override int GetHashCode()
    {
        int hash = 17;
        hash = hash * 23 + CRC16Utils.SafeCRC16(Name);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Description);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Datatype);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Format);
        hash = hash * 23 + Index;
        hash = hash * 23 + Length;
        // Both factors are truncated to int, so factors of 0.1 and 0.9 contribute the same value.
        hash = hash * 23 + (int)MultFactor;
        hash = hash * 23 + (int)AddFactor;
        return hash;
    }

    /// <summary>
    /// return object,string - string is a pretty version for use in csv files or whatever
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="idx"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public (object val, string display) ToObjectFromBuffer(byte[] buffer, ref int idx, int rowNumber)
    {
        // we handle various cases here 
        // start with the strings
        if (Datatype == "TEXT")
        {
            // Reads Length bytes and drops trailing NULs; if any remaining character falls outside
            // printable ASCII 32 to 126, the whole value becomes Length question marks. For
            // example, Length 4 with bytes "AB\0\0" gives "AB".
            string val = EncodingUtils.GetString(buffer, idx, Length);
            val = val.TrimEnd('\0');
            for (var i = 0; i < val.Length; i++)
            {
                var c = (byte)val[i];
                // nonreadable character found
                if (c < 32 || c > 126)
                {
                    val = new string('?', Length);
                    break;
                }
            }
            // The cursor always advances by the full Length, even when the text was shorter or was
            // replaced.
            idx += Length;
            return (val, val);
        }
        else if (Datatype == "BUFFER")
        {
            // The display is hex byte pairs joined by hyphens, such as "0A-FF".
            var val = BitConverter.ToString(buffer, idx, Length);
            idx += Length;
            return (val, val);
        }
        else if (Datatype == "DATETIME32")
        {
            // Raw unsigned seconds are scaled and then added to 1970-01-01 00:00:00. For example,
            // raw 90 with MultFactor 1 and AddFactor 0 gives 00:01:30 on that day. BitConverter
            // reads in the machine's byte order.
            double sec = (uint)BitConverter.ToUInt32(buffer, idx) * this.MultFactor + this.AddFactor;
            idx += 4;
            DateTime val = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(sec);
            string dispDate = val.ToString(this.Format ?? "");
            return (val, dispDate);
        }
        else if (Datatype == "DATETIME64")
        {
            // Same as DATETIME32, but reads eight bytes and counts milliseconds.
            double ms = BitConverter.ToUInt64(buffer, idx) * this.MultFactor + this.AddFactor;
            idx += 8;
            DateTime val = new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds(ms);
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "UINT64")
        {
            UInt64 val = (BitConverter.ToUInt64(buffer, idx));
            val = (ulong)(val * this.MultFactor + this.AddFactor);
            idx += (8);
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "INT64")
        {
            Int64 val = (BitConverter.ToInt64(buffer, idx));
            val = (long)(val * this.MultFactor + this.AddFactor);
            idx += (8);
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "UINT32")
        {
            Int64 val = (BitConverter.ToUInt32(buffer, idx));
            // Integer types widen to Int64, scale in double and are cast back, which truncates
            // toward zero. For example, raw 250 with MultFactor 0.1 and AddFactor -5 gives 20.
            val = (long)(val * this.MultFactor + this.AddFactor);
            idx += (4);
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "INT32")
        {
            Int64 val = (BitConverter.ToInt32(buffer, idx));
            val = (long)(val * this.MultFactor + this.AddFactor);
            idx += (4);
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "INT16")
        {
            Int64 val = (BitConverter.ToInt16(buffer, idx));
            val = (long)(val * this.MultFactor + this.AddFactor);
            idx += 2;
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "UINT16")
        {
            Int64 val = (BitConverter.ToUInt16(buffer, idx));
            val = (long)(val * this.MultFactor + this.AddFactor);
            idx += 2;
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "UINT8")
        {
            Int64 val = buffer[idx];
            val = (long)(val * this.MultFactor + this.AddFactor);
            idx += 1;
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "INT8")
        {
            Int64 val = (sbyte)buffer[idx];
            val = (long)(val * this.MultFactor + this.AddFactor);
            idx += 1;
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "BOOL")
        {
            // Any nonzero byte is true; the display is "True" or "False".
            var val = buffer[idx] > 0;
            idx += 1;
            return (val, val.ToString());
        }
        else if (Datatype == "REAL32")
        {
            // Real values stay double after scaling and are not truncated.
            var val = this.MultFactor * BitConverter.ToSingle(buffer, idx) + this.AddFactor;
            idx += (4);
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "REAL64")
        {
            var val = this.MultFactor * BitConverter.ToDouble(buffer, idx) + this.AddFactor;
            idx += (8);
            return (val, val.ToString(this.Format));
        }
        else if (Datatype == "ROW#" || Datatype == "#ROW")
        {
            // Consumes no bytes; the value comes from the row number passed in. For example,
            // rowNumber 3 with AddFactor 1 gives 4. Metadata reads pass row 0.
            long val = (long)(this.MultFactor * rowNumber + this.AddFactor);
            return (val, val.ToString(this.Format));
        }
        if (Datatype.StartsWith("ENUM"))
        {
            uint con;
            // Length sets the width: 2 or 4 bytes, and any other Length reads one byte.
            if (Length == 2)
            {
                con = (uint)(this.MultFactor * BitConverter.ToUInt16(buffer, idx) + this.AddFactor);
                idx += (2);
            }
            else if (Length == 4)
            {
                con = (uint)(this.MultFactor * BitConverter.ToUInt32(buffer, idx) + this.AddFactor);
                idx += (4);
            }
            else
            {
                con = (uint)(this.MultFactor * buffer[idx] + this.AddFactor);
                idx += (1);
            }

            // get the constant using name and number 
            var constType = Datatype.Split(':')[1];
            // The constant is looked up by the type name after the colon together with the decoded
            // number.
            var constant = BionicConstants.Instance.GetConstant(constType, con);

            if (constant != null)
            {
                // The prefix picks the display: ENUM_NAME gives the name, ENUM_DESCRIPTION the
                // description, and ENUM: gives both. Any other prefix gets a long form with the
                // value in decimal and in hex, so a value of 10 shows "valueHex:0xa".
                if (Datatype.StartsWith("ENUM_NAME:"))
                {
                    return (con, constant.Name);
                }
                else if (Datatype.StartsWith("ENUM_DESCRIPTION:"))
                {
                    return (con, constant.Description);
                }
                else if (Datatype.StartsWith("ENUM:"))
                {
                    return (con, constant.Name + "(" + constant.Description + ")");
                }
                return (con, constant.Name + " (desc:" + constant.Description
                    + ", value:" + con + ", valueHex:0x" + con.ToString("x") + ")");
            }
            // Without a matching constant, the display is just the formatted number.
            return (con, con.ToString(this.Format));
        }
        else
        {
            // Unknown datatypes throw without moving the cursor.
            throw new ArgumentException("Don't know how to handle " + Datatype);
        }
    }
}

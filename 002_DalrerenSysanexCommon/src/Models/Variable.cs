/*
 * Holds one value both as a string and as a number, tied by numeric id to a variable type from the
 * VariableTypes registry. The type is resolved lazily and decides how Set decodes raw bytes,
 * checking kind and size before handing a typed value to a matching Set overload, while Get<T>
 * converts StringValue or NumValue back out. Flags carries per-variable bits that IsLogging and
 * IsNotifying test against shared constant masks. A static helper turns a list of variables into
 * dictionaries keyed by type name for JSON output.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Utils;
using Microsoft.Extensions.Logging;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models;

public partial class Variable : BaseModel
{
    /// <summary>
    /// Caches the type found for VariableTypeId on first read; a miss leaves it null, so the lookup
    /// is retried on every read.
    /// </summary>
    private VariableType? variableType_;
    public string? StringValue { get; set; }
    public double NumValue { get; set; }
    public long VariableTypeId { get; set; }
    public string? PeripheralId { get; set; }
    public string? ClientId { get; set; }
    /// <summary>
    /// A bit set whose logging and notification bits are tested as masks by IsLogging and
    /// IsNotifying.
    /// </summary>
    public byte Flags { get; set; }
    public DateTime SyncedAt { get; set; }

    /// <summary>
    /// Excluded from JSON because it is derived from VariableTypeId.
    /// </summary>
    [JsonIgnore]
    public VariableType? VariableType
    {
        get
        {
            if (variableType_ == null)
            {
                variableType_ = VariableTypes.ById(VariableTypeId);
            }

            return variableType_;
        }
    }

    public Peripheral? Peripheral { get; set; }
    public virtual Client? Client { get; set; }

    public Variable()
    {
    }

    /// <summary>
    /// Copies flags, peripheral id and reference, both values, the type id and the client, plus
    /// what the base copy constructor copies; ClientId and SyncedAt keep their defaults and the
    /// type cache starts empty.
    /// </summary>
    public Variable (Variable v) : base (v)
    {
        Flags = v.Flags;
        PeripheralId = v.PeripheralId;
        Peripheral = v.Peripheral;
        StringValue = v.StringValue;
        NumValue = v.NumValue;
        VariableTypeId = v.VariableTypeId;
        Client = v.Client;
    }
    public Variable(long vid)
    {
        VariableTypeId = vid;
    }
    public Variable(string svid)
    {
        // Adds the "VAR." prefix only when it is missing, so "ABC" and "VAR.ABC" both resolve the
        // constant "VAR.ABC", whose value becomes the type id.
        svid = (svid.StartsWith("VAR.")?"":"VAR.") + svid;
        long vid = BionicConstants.Instance.GetConstant(svid).LongValue();
        VariableTypeId = vid;
    }

    public override string ToString()
    {
        // Falls back to the raw id and string value when the registry has no type for this id.
        if (VariableType == null)
            return "Unknown variableTypeId:"+ VariableTypeId+ ", value:"+ StringValue;

        return VariableType.DataTypeAsText() + " " + VariableType.Name + " = " + StringValue;
    }

    public bool IsLogging
    {
        get
        {
            // True when any bit of the logging mask is set in Flags.
            return (Flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_LOGGING) > 0;
        }
    }
    
    public bool IsNotifying
    {
        get
        {
            return (Flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION) > 0;
        }
    }

    #region Creating different types

    /// <summary>
    /// Checks run in order and test whether T can hold the listed type, so T = object matches the
    /// first branch and returns the bool NumValue &gt; 0.
    /// </summary>
    public T Get<T>(){
        if (typeof(T).IsAssignableFrom(typeof(bool)))
            return (T)(object) (NumValue > 0);

        if (typeof(T).IsAssignableFrom(typeof(DateTime)))
            return (T)(object) JsonSerializer.Deserialize<DateTime>(StringValue);

        if (typeof(T).IsAssignableFrom(typeof(string)))
            return (T)(object) StringValue;

        if (typeof(T).IsAssignableFrom(typeof(double)))
            return (T)(object) NumValue;

        if (typeof(T).IsAssignableFrom(typeof(float)))
            return (T)(object) (float) NumValue;

        // Convert rounds half to even and throws OverflowException outside the target range, e.g.
        // 2.5 gives 2 and 3.5 gives 4.
        if (typeof(T).IsAssignableFrom(typeof(Int16)))
            return (T)(object) Convert.ToInt16(NumValue);

        // The unsigned branches cast first, which drops the fraction, so 3.7 gives 3 here but 4 in
        // the signed branches.
        if (typeof(T).IsAssignableFrom(typeof(UInt16)))
            return (T)(object) Convert.ToUInt16((ushort) NumValue);

        if (typeof(T).IsAssignableFrom(typeof(Int32)))
            return (T)(object) Convert.ToInt32(NumValue);

        if (typeof(T).IsAssignableFrom(typeof(UInt32)))
            return (T)(object) Convert.ToUInt32((uint) NumValue);

        if (typeof(T).IsAssignableFrom(typeof(Int64)))
            return (T)(object) Convert.ToInt64(NumValue);

        if (typeof(T).IsAssignableFrom(typeof(UInt64)))
            return (T)(object) Convert.ToUInt64((ulong) NumValue);

        if (typeof(T).IsAssignableFrom(typeof(byte[])))
            return (T)(object) StringValue.Split('-').Select(b => Convert.ToByte(b, 16)).ToArray();

        throw new Exception("Unknown type " +typeof(T));
    }

    /// <summary>
    /// Decodes one value from buffer at index according to the type's data kind and size, and
    /// passes it to the matching typed Set overload; multi-byte numbers are read with BitConverter
    /// in the machine's byte order.
    /// </summary>
    public void Set(byte[] buffer, int index, int maxSize = 20)
    {
        VariableType? vType = VariableTypes.ById(VariableTypeId);
        if (vType == null)
            throw new NullReferenceException("VariableType is not known "+ VariableTypeId);

        VariableType type = vType;
        // Reads one byte; any nonzero byte is true.
        if (type.IsBool)      { Set(BitConverter.ToBoolean(buffer, index));      return; }
        if (type.IsInt)
        {
            if (type.IsSigned)
            {
                // The sbyte cast reinterprets the byte, so 0xFF becomes -1.
                if (type.DataSize == 1) { Set((sbyte)   buffer[index]);            return; }
                if (type.DataSize == 2) { Set(BitConverter.ToInt16(buffer, index)); return; }
                if (type.DataSize == 4) { Set(BitConverter.ToInt32(buffer, index)); return; }
                if (type.DataSize == 8) { Set(BitConverter.ToInt64(buffer, index)); return; }
            }
            else // unsigned
            {
                if (type.DataSize == 1) { Set(buffer[index]);                      return; }
                if (type.DataSize == 2) { Set(BitConverter.ToUInt16(buffer, index)); return; }
                if (type.DataSize == 4) { Set(BitConverter.ToUInt32(buffer, index)); return; }
                if (type.DataSize == 8) { Set(BitConverter.ToUInt64(buffer, index)); return; }
            }
            // Reached when an integer type has a size other than 1, 2, 4 or 8.
            throw new ArgumentOutOfRangeException(nameof(buffer), "Unknown signed integer type");
        }
        if (type.IsReal) {
            if (type.DataSize == 4)  { Set(BitConverter.ToSingle(buffer, index));  return; }
            if (type.DataSize == 8)  { Set(BitConverter.ToDouble(buffer, index));  return; }
            throw new ArgumentOutOfRangeException(nameof(buffer), "Unknown real type");
        }
        if (type.IsText) {
            // Clips the read to the bytes left and to maxSize, e.g. a 30-byte buffer at index 25
            // with maxSize 20 reads 5 bytes.
            int length   = Math.Min(buffer.Length-index, maxSize);
            string strVal = buffer.GetString(index, length);
            for (int i=0; i<strVal.Length; i++) {
                // Cuts at the first control character, e.g. "AB\0CD" becomes "AB".
                if (strVal[i] < 32) { // zero-termination / enum etc.
                    strVal = strVal.Substring(0, i);
                    break;
                }
            }
            Set(strVal);
            return;
        }
        if (type.IsBuffer) {
            int length   = Math.Min(buffer.Length-index, maxSize);
            // Stores the bytes as hyphenated hex such as "0A-FF", which Get<byte[]> parses back.
            string strVal = BitConverter.ToString(buffer, index, length);
            Set(strVal);
            return;
        }

        if (type.IsDateTime) { // Datetime is either 4 or 8 bytes
            if (type.DataSize==4) {
                // The 4-byte form is read as unsigned seconds and converted by DateUtils.
                uint secsSince1970 = BitConverter.ToUInt32(buffer, index);
                Set(DateUtils.DateTimeFromEpocSec(secsSince1970));
                return;
            } 
            if (type.DataSize==8) {
                // The 8-byte form is read as an unsigned 64-bit count and passed to DateUtils as a
                // double.
                double epocMs = BitConverter.ToUInt64(buffer, index);
                Set(DateUtils.DateTimeFromEpocMs(epocMs));
                return;
            } 

            throw new ArgumentException("Unknown DateTime type");  
        }

        // Shows the data type code in lowercase hex, e.g. 26 appears as "1a".
        throw new ArgumentOutOfRangeException("Unknown datatype " + type.DataType.ToString("x"));
    }
    
    /// <summary>
    /// Builds one entry per variable, keyed by type name, holding name, creation time in "u"
    /// format, type id, id (empty when null), both values, unit and description; an entry whose Add
    /// throws, such as a repeated name, is logged as a warning and skipped, so the first entry for
    /// a name is kept.
    /// </summary>
    public static Dictionary<string, object> VariableListToJsonFriendlyDictionary(List<Variable> vars)
    {
        Dictionary<string, object> varMetaList = new Dictionary<string, object>();
        foreach(Variable ve in vars)
        {
            string vName = (ve.VariableType.Name);
            try
            {
                varMetaList.Add(vName,
                                new Dictionary<string, object>
                                {
                                    { "name",ve.VariableType.Name},
                                    { "created",ve.Created.ToString("u")},
                                    { "vId",ve.VariableTypeId},
                                    { "id",ve.Id==null?"":ve.Id},
                                    { "numValue",ve.NumValue},
                                    { "stringValue",ve.StringValue},
                                    { "unit",ve.VariableType.Unit},
                                    { "description",ve.VariableType.Description }
                                });
            }
            catch (Exception e)
            {
                Manager.Instance.LoggerFactory.CreateLogger<Variable>().LogWarning(e, "Unable to add {vname}", vName);
            }
        }

        return varMetaList;
    }

    #endregion

}

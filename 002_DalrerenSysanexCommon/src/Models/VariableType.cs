/*
 * Describes variable types whose numeric id packs a device byte, a flags byte and a data type byte
 * at bit positions read from shared constants. Data kind and size come from DataTypeHelper, and
 * read, write and mandatory checks mask the flags byte. VariableTypes builds a frozen id-keyed
 * registry of these types from the "VAR" constant category when the class is first used, and
 * offers lookups by id, device and name part.
 */
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Utils;
using System.Collections.Frozen;

namespace Dalreren.Sysanex.Common.Models;

public class VariableType
{
    /// <summary>
    /// Caches the data type bit index after the first read; Device and VarFlags look their index up
    /// on every access.
    /// </summary>
    private int? dataTypeBitIndex;

    public long Id { get; set; }
    public string Name { get; set; }
    public string? Description { get; set; }
    public string? Unit { get; set; }
    public double MinValue { get; set; }
    public double MaxValue { get; set; }
    public double DefaultValue { get; set; }

    /// <summary>
    /// Shifts the id right by the constant's bit index and keeps the low 8 bits, e.g. index 8 and
    /// id 0x1234 give 0x12.
    /// </summary>
    public byte Device => (byte) ((Id >> (int) BionicConstants.Instance.GetConstant("BIT_INDEX_VAR.DEVICE").LongValue()) & 255);
    public byte VarFlags => (byte) ((Id >> (int) BionicConstants.Instance.GetConstant("BIT_INDEX_VAR.FLAGS").LongValue()) & 255);
    
    public byte DataType {
        get
        {
            dataTypeBitIndex ??= (int)BionicConstants.Instance.GetConstant("BIT_INDEX_VAR.DATATYPE").LongValue();
            return (byte)((Id >> dataTypeBitIndex) & 255);
        }
    }

    public string DataTypeAsText()
    {
        return DataTypeHelper.GetName(DataType);
    }

    public byte DataSize => DataTypeHelper.GetSize(DataType);
    public bool IsInt => DataTypeHelper.IsInt(DataType);
    public bool IsSigned => DataTypeHelper.IsSigned(DataType);
    public bool IsBool => DataTypeHelper.IsBool(DataType);
    public bool IsText => DataTypeHelper.IsText(DataType);
    public bool IsBuffer => DataTypeHelper.IsBuffer(DataType); 
    public bool IsDateTime => DataTypeHelper.IsDateTime(DataType);
    public bool IsReal => DataTypeHelper.IsReal(DataType);

    public bool IsReadable
    {
        get
        {
            // The constant's value is used as a bit mask, not a shift count: a value of 4 tests
            // bit 2 of VarFlags.
            byte readBitIndex = (byte) BionicConstants.Instance.GetConstant("VARFLAGS.READ").LongValue();
            return (VarFlags & (readBitIndex)) > 0;
        }
    }

    public bool IsWriteable
    {
        get
        {
            byte writeBitIndex = (byte) BionicConstants.Instance.GetConstant("VARFLAGS.WRITE").LongValue();
            return (VarFlags & writeBitIndex) > 0;
        }
    }

    /// <summary>
    /// True only when both the read and write masks match.
    /// </summary>
    public bool IsReadAndWriteable
    {
        get
        {
            return IsWriteable && IsReadable;
        }
    }

    public bool IsMandatory
    {
        get
        {
            byte mandatoryBitIndex = (byte) BionicConstants.Instance.GetConstant("VARFLAGS.MANDATORY").LongValue();
            return (VarFlags & (mandatoryBitIndex)) > 0;
        }
    }
}

public class VariableTypes
{
    /// <summary>
    /// Replaced as a whole by RefreshFromConstants; readers then see either the old map or the new
    /// one.
    /// </summary>
    private static FrozenDictionary<uint, VariableType> variableTypes = null!;

    static VariableTypes()
    {
        RefreshFromConstants();
    }

    /// <summary>
    /// Rebuilds the registry from every "VAR" constant, keyed by the constant's value cast to uint,
    /// with its default, max and min long values stored as doubles.
    /// </summary>
    internal static void RefreshFromConstants()
    {
        variableTypes = BionicConstants.Instance.GetCategory("VAR")
            .Constants.Select(constant => {
                uint id = (uint)constant.LongValue();
                return new VariableType {
                    Id = id,
                    DefaultValue = constant.DefaultLongValue(),
                    MaxValue = constant.MaxLongValue(),
                    MinValue = constant.MinLongValue(),
                    Description = constant.Description,
                    Name = constant.Name,
                    Unit = constant.Unit
                };
            })
            .ToFrozenDictionary(constant => (uint)constant.Id, constant => constant);
    }

    /// <summary>
    /// Counts the types in the current registry.
    /// </summary>
    public static int Total =>  variableTypes.Count;
    
    public static VariableType? ById(string variableId)
    {
        // Takes a constant name, not a numeric id, and looks up that constant's value.
        return ById((uint)BionicConstants.Instance.GetConstant(variableId).LongValue());
    }

    public static VariableType? ById(long variableId)
    {
        // The uint cast keeps only the low 32 bits of the id.
        return ById((uint) variableId);
    }
    
    public static VariableType? ById(uint variableId)
    {
        if (variableTypes.TryGetValue(variableId, out VariableType? value))
            return value;
        
        // Returns null for an unknown id instead of throwing.
        return null;
    }

    
    /// <summary>
    /// An unsorted list of all
    /// </summary>
    public static List<VariableType> All =>  new List<VariableType>(variableTypes.Values);

    /// <summary>
    /// If GetConstant returns null, the device id becomes 0 and the types whose device byte is 0
    /// are returned; only the low 8 bits of the id are compared.
    /// </summary>
    public static List<VariableType> AllByDevice(string deviceConstant)
    {
        long deviceId = BionicConstants.Instance.GetConstant(deviceConstant)?.LongValue() ?? 0;
        List<VariableType> byDevice = [];
        foreach (uint vId in variableTypes.Keys) {
            VariableType v = variableTypes[vId];
            if (v.Device == (byte)deviceId)
                byDevice.Add(v);
        }
        return byDevice;
    }
    
    /// <summary>
    /// Works on the unsorted All copy, so when several names match, which one is returned is not
    /// defined; matching is ordinal and case-sensitive.
    /// </summary>
    public static VariableType? ByNameContains(string namePart)
    {
        foreach (var type in All)
        {
            if (type.Name.Contains(namePart))
                return type;
        }
        
        return null;
    }

    /// <summary>
    /// Builds a new list on each call from a fresh copy of All, in no set order.
    /// </summary>
    public static List<VariableType> AllByNameContains(string namePart)
    {
        List<VariableType> typesContaining = [];
        
        foreach (var type in All)
        {
            if (type.Name.Contains(namePart))
                typesContaining.Add(type);
        }
        
        return typesContaining;
    }
}

/*
 * One parameter of a constant, with name, description, data type, length and default.
 */
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Constants;

public class Parameter
{
    public string Name { get; set; }
    public string Description { get; set; }
    
    public string Datatype { get; set; }    //This is now constant name pointer of ParamDataypeTypeName.
    /// <summary>
    /// Datatype names another constant in the global BionicConstants; its LongValue, cast to a
    /// byte, is the type code.
    /// </summary>
    public byte DatatypeValue() => (byte)BionicConstants.Instance.GetConstant(Datatype).LongValue();


    public byte Length { get; set; }
    public object? DefaultValue { get; set; }
    
    /// <summary>
    /// Uses the same 17 and 23 folding as Constant, Length first, and Constant adds this result
    /// into its own hash.
    /// </summary>
    public override int GetHashCode()
    => (
            ((((unchecked(17 * 23) + Length) * 23 + CRC16Utils.SafeCRC16(Name)) * 23 + CRC16Utils.SafeCRC16(Description)) * 23 + CRC16Utils.SafeCRC16(Datatype)) * 23 + CRC16Utils.SafeCRC16(DefaultValue)
       );
}

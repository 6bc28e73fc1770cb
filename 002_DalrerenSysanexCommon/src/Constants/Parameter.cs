/*
 * A named, typed parameter of a Constant. It can resolve its Datatype name to a byte code and
 * hashes its fields with the same 17/23 CRC scheme.
 */
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Constants
{
    public class Parameter
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Datatype { get; set; }
        public byte Length { get; set; }
        /// <summary>
        /// Looks up Datatype as a constant name in BionicConstants and narrows its value to a byte.
        /// The explicit cast keeps only the low 8 bits, so 300 gives 44.
        /// </summary>
        public byte DatatypeValue() => (byte)BionicConstants.Instance.GetConstant(Datatype).LongValue();
        public object DefaultValue { get; set; }

        public Parameter()
        {

        }

        public override int GetHashCode() => unchecked(((((((17 * 23) + this.Length) * 23
                + CRC16Utils.SafeCRC16(this.Name)) * 23 + CRC16Utils.SafeCRC16(this.Description))
                * 23 + CRC16Utils.SafeCRC16(this.Datatype))                
                * 23 + CRC16Utils.SafeCRC16(this.DefaultValue)));
    }

}

/*
 * A named platform with a firmware-revision support flag and its families. The hash nests the
 * families' hashes in array order.
 */
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Constants
{
    public class Platform
    {
        public string Name { get; set; }
        public bool SupportsBaseDisFirmwareRevision { get; set; }
        public Family[] Families { get; set; }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Name);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(SupportsBaseDisFirmwareRevision);
                // A null or empty Families array only multiplies the hash by 23. Otherwise each
                // family hash is added in order, so reordering families changes the result.
                if (this.Families?.Length > 0)
                {
                    foreach (var v in this.Families)
                    {
                        hash = (hash * 23) + v.GetHashCode();
                    }
                }
                else
                {
                    hash *= 23;
                }
                return hash;
            }
        }
    }


}

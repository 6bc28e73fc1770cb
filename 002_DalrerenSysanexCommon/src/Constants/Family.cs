/*
 * A family name with its serial numbers, and a hash over both.
 */
using System;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Constants
{
    public class Family
    {
        public string Name { get; set; }
        public string[] SerialNumbers { get; set; }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                // Starts with 17*23 = 391 plus the CRC of Name. The unchecked block lets overflow
                // wrap.
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Name);

                // All serial numbers are joined with ';' and hashed as one string. A null array
                // and an empty array both just multiply, so they hash the same.
                if (this.SerialNumbers?.Length > 0)
                {
                    hash = (hash * 23) + CRC16Utils.SafeCRC16(String.Join(';', this.SerialNumbers));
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

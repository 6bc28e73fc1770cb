/*
 * Holds the metadata strings and arrays read for a Constant. Constant evaluates fields such as
 * SupportedBulks, SupportedVariables, SupportedActions, SupportedReports, SupportedRebootAppModes
 * and DeviceAppMode as expressions that may name other constants. GetHashCode mixes CRC16 values
 * of the fields into one number with a multiply-by-23 scheme.
 */
using System;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Constants
{
    public class Metadata
    {
        public string BaseDisFirmwareRevisionRegex { get; set; }
        public string DeviceAppMode { get; set; }
        public string SupportedBulks { get; set; }
        public string SupportedRebootAppModes { get; set; }
        public string SupportedVariables { get; set; }
        public string SupportedActions { get; set; }
        public string SupportedReports { get; set; }

        public Platform[] Platforms { get; set; }
        public string[] EnumValues { get; set; }

        public string Group { get; set; }
        public int Steps { get; set; }
        public string Action { get; set; }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each step multiplies by 23 and adds a CRC, so the result depends on the order of
                // the fields. The unchecked block lets overflow wrap silently.
                int hash = 17;
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.BaseDisFirmwareRevisionRegex);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.DeviceAppMode);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.SupportedBulks);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.SupportedRebootAppModes);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.SupportedVariables);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.SupportedReports);
                hash = (hash * 23) + this.EnumValues?.Length > 0 ? CRC16Utils.SafeCRC16(String.Join(';', this.EnumValues)) : 0;
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Group);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Steps);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Action);

                // Each platform's hash, which itself covers its families, is folded in order. A
                // null or empty array only multiplies the hash by 23.
                if (this.Platforms?.Length > 0)
                {
                    foreach (var v in this.Platforms)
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

/*
 * Extension-method forms of the DoubleUtils tolerance comparison and dot-decimal text conversion;
 * each call passes its arguments unchanged to the matching static helper.
 */
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Utils;

public static class DoubleExtensions
{

    public static bool AlmostEqualTo(this double value1, double value2, double precision = 0.000001)
    {
        return DoubleUtils.AlmostEqual(value1, value2, precision);
    }
    
    
        public static string ToJsonString(this double value)
        {
            return DoubleUtils.ToJsonString(value);
        }
}

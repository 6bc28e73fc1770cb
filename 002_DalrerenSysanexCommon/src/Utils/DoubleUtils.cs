/*
 * Compares doubles within a tolerance and converts them to and from text that always uses a dot as
 * decimal separator, whatever the current culture. Parsing accepts commas and clamps infinities to
 * the finite extremes. When parsing fails, it checks two fixed overflow strings and then reads the
 * exponent with a regex.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Dalreren.Sysanex.Common.Utils;

public class DoubleUtils
{
    public static bool AlmostEqual(double value1, double value2, double precision = 0.000001)
    {
        // The comparison is strict, so a difference exactly equal to precision counts as not
        // equal.
        return Math.Abs(value1 - value2) < precision;
    }
    #region AsJson
    public static readonly IFormatProvider DotFormat = new NumberFormatInfo { NumberDecimalSeparator = "." };

    public static string ToJsonString(double d)
    {
        return d.ToString(DotFormat);
    }

    private static readonly Regex doubleRex = new Regex(@"([-+]?)([0-9]*\.?[0-9]+)([eE])([-+]?)([0-9]+)?");
    
    public static double FromJsonString(string? ss, double? def=null)
    {
        if (string.IsNullOrEmpty(ss))
        {
            return def ?? 0.0;
        }

        // Commas become dots, so "1,5" parses as 1.5.
        var s = ss.Replace(",", ".");
        try
        {
            double ret = double.Parse(s, DotFormat);
            if (double.IsInfinity(ret))
            {
                return double.IsNegativeInfinity(ret) ? double.MinValue : double.MaxValue;
            }
            return ret;
        }

        
        catch
        {
            //handle edge overflow* or underflow** cases that were serialised in some JS-specific format
            if (s.Equals("-1.79769313486232E+308", StringComparison.OrdinalIgnoreCase))// == -1 * Number.MAX_VALUE
            {
                return double.MinValue;
            }
            if (s.Equals("1.79769313486232E+308", StringComparison.OrdinalIgnoreCase))// == Number.MAX_VALUE
            {
                return double.MaxValue;
            }
            //handle uncovered edge cases
            Match match = doubleRex.Match(s);
            // When the regex finds no match every group fails, giving sign 1 and exponent 1, so
            // the result is NaN; "1e999x" yields exponent 999 and so double.MaxValue.
            double sgn = match.Groups[1].Success && match.Groups[1].Value == "-" ? -1 : 1;
            int eSgn = match.Groups[4].Success && match.Groups[4].Value == "-" ? -1 : 1;
            int e = (match.Groups[5].Success ? int.Parse(match.Groups[5].Value) : 1) * eSgn;
            if (e > 307)// * Number.MAX_VALUE
            {
                return sgn * double.MaxValue;
            }
            if (e < -100)//  double.Epsilon-underflow
            {
                return 0.0;
            }
            return double.NaN;
        }
    }

    #endregion
}

/*
 * Splits a 16-bit error code into two bytes and looks each one up as a constant.
 */
using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Utils;

public class ErrorHelper
{
    public static Tuple<Constant, Constant> DismantleError(UInt16 err)
    {
        // Byte order follows the machine: on little-endian, 0x0203 gives ERROR 0x03 and ERROR_TYPE
        // 0x02.
        byte[] bytes = BitConverter.GetBytes(err);
        var constErr = BionicConstants.Instance.GetConstant("ERROR", bytes[0]);
        var constErrType = BionicConstants.Instance.GetConstant("ERROR_TYPE", bytes[1]);
        return new Tuple<Constant, Constant>(constErr, constErrType);
    }
}

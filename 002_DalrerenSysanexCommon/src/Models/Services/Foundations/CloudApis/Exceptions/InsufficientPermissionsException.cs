/*
 * Signals, with a fixed message and no inner exception, that permissions are insufficient.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class InsufficientPermissionsException : Xeption
{
    public InsufficientPermissionsException() : base("Insufficient permissions")
    {
    }

}

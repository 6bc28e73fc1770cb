/*
 * Null cloud api error with a default message, or a message the caller supplies through the second
 * constructor.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class NullCloudApiException : Xeption
{
    public NullCloudApiException()
        : base(message: "Cloud api is null")
    { }

    public NullCloudApiException(string message)
        : base(message)
    { }
}

/*
 * Reports a null cloud api, using the default message or one supplied by the caller.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.CloudApis.Exceptions;

public class NullCloudApiException : Xeption
{
    public NullCloudApiException() : base(message: "Cloud api is null")
    { }

    public NullCloudApiException(string message) : base(message)
    { }
}

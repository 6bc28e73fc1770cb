/*
 * Signals a missing internet connection with a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class NoInternetConnectionException : Xeption
{
    public NoInternetConnectionException() : base("No internet connection")
    {
    }
}

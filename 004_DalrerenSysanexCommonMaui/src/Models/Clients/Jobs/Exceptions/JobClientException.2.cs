/*
 * Job client failure; JobClient wraps each caught exception in an Xeption and passes it here.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Jobs.Exceptions;

public class JobClientException : Xeption
{
    public JobClientException(Xeption innerException)
        : base(message: "Job client error occurred", innerException)
    { }
}

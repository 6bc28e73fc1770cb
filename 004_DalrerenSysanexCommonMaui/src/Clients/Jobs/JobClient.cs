using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Jobs.Exceptions;

namespace Dalreren.Sysanex.Common.Maui.Clients.Jobs;

public class JobClient
{
    /// <summary>
    /// Wraps any exception in JobClientException. Exceptions that are not Xeptions are passed on as
    /// null.
    /// </summary>
    private static async Task TryCatch(TaskFunction taskFunction)
    {
        try
        {
            await taskFunction();
        }
        catch (Exception exception)
        {
            var jobClientException = new JobClientException(exception as Xeptions.Xeption);
            throw jobClientException;
        }
    }
    delegate Task TaskFunction();
}

using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Jobs.Exceptions;

namespace Dalreren.Sysanex.Common.Maui.Clients.Jobs;

public class JobClient
{
    /// <summary>
    /// Wraps any exception in JobClientException, through an Xeption that keeps it as the cause.
    /// </summary>
    private static async Task TryCatch(TaskFunction taskFunction)
    {
        try
        {
            await taskFunction();
        }
        catch (Exception exception)
        {
            var jobClientException = new JobClientException(new Xeptions.Xeption(exception.Message, exception));
            throw jobClientException;
        }
    }
    delegate Task TaskFunction();
}

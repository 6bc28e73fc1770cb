using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Maui.Models.Clients.Jobs.Exceptions;

namespace Dalreren.Sysanex.Common.Maui.Clients.Jobs;

/// <summary>
/// The class holds only a wrapping helper that turns failures into JobClientException.
/// </summary>
public class JobClient
{
    private static async ValueTask TryCatch(TaskFunction taskFunction)
    {
        try
        {
            await taskFunction();
        }
        catch (Exception exception)
        {
            // The failure is kept as the cause of the inner Xeption.
            throw new JobClientException(new Xeptions.Xeption(exception.Message, exception));
        }
    }

    private delegate ValueTask TaskFunction();
}

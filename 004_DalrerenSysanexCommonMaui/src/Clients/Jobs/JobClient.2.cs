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
            // A non-Xeption failure becomes a null inner exception.
            throw new JobClientException(exception as Xeptions.Xeption);
        }
    }

    private delegate ValueTask TaskFunction();
}

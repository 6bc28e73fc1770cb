using System.Diagnostics;
using System.Runtime.CompilerServices;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Maui.Diagnostics;

public static class DiagnosticEtensions
{
    /// <summary>
    /// Tags the activity with the caller's file path and member name, which the compiler fills in
    /// at the call site, and returns it for chaining.
    /// </summary>
    public static Activity EnrichWithSourceCodeAttributes(this Activity activity,
        [CallerFilePath] string filePath = "", [CallerMemberName] string function = "")
    {
        activity.SetTag("source.file.path", filePath);
        activity.SetTag("source.function.name", function);

        return activity;
    }
}

/*
 * Tags a tracing activity with the caller's source file path and member name, which the compiler
 * fills in at the call site.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Dalreren.Sysanex.Common.Maui.Diagnostics;

public static class DiagnosticEtensions
{
    /// <summary>
    /// Returns the same activity so calls can be chained.
    /// </summary>
    public static Activity EnrichWithSourceCodeAttributes(this Activity activity, [CallerFilePath] string filePath = "", [CallerMemberName] string function = "")
    {
        activity.SetTag("source.file.path", filePath);
        activity.SetTag("source.function.name", function);
        return activity;
    }
}

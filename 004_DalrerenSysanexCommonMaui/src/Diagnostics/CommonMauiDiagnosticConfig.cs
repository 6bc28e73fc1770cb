/*
 * Holds one shared ActivitySource with a fixed name for creating tracing activities.
 */
using System.Diagnostics;

namespace Dalreren.Sysanex.Common.Maui.Diagnostics;

public class CommonMauiDiagnosticConfig
{
    public const string SourceName = "dalreren.sysanex.common.maui";
    public static readonly ActivitySource Source = new(SourceName);
}

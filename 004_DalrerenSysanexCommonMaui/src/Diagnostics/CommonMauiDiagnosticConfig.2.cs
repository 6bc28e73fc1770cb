/*
 * Holds one shared ActivitySource, named by SourceName, for this library's tracing.
 */
using System.Diagnostics;
using Dalreren.Sysanex.Common.Models.Configurations;

namespace Dalreren.Sysanex.Common.Maui.Diagnostics;

public class CommonMauiDiagnosticConfig
{
    public const string SourceName = "dalreren.sysanex.common.maui";
    public static readonly ActivitySource Source = new (SourceName);
}

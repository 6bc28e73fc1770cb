/*
 * Filter outcomes; NoSettingsFilter means no option is checked.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public abstract record FilterResult;

public record NoSettingsFilter : FilterResult;

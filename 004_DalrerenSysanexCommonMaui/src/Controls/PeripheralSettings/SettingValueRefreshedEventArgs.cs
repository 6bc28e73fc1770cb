namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Event-args for a setting value that has been refreshed.
/// </summary>
/// <param name="VariableId">Setting variable identifier.</param>
/// <param name="Value">New setting value.</param>
public sealed record SettingValueRefreshedEventArgs(string VariableId, double Value);

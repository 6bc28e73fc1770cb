namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

/// <summary>
/// Event arguments for <see cref="IPeripheralSettingInteractionContext.SettingWriteStatusChanged"/>.
/// </summary>
public sealed record SettingWriteStatusChangedEventArgs(
  SettingWriteStatus Status,
  string VariableId,
  double Value);

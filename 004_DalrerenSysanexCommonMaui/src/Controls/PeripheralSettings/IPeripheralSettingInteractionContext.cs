/*
 * Setting controls publish a PeripheralSettingChange through this context. They also listen for
 * write-status and value-refresh events that the implementer raises.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

public interface IPeripheralSettingInteractionContext
{
    event EventHandler<SettingWriteStatusChangedEventArgs>? SettingWriteStatusChanged;
    event EventHandler<SettingValueRefreshedEventArgs>? SettingValueRefreshed;
    void PublishSettingChanged(PeripheralSettingChange change);

}

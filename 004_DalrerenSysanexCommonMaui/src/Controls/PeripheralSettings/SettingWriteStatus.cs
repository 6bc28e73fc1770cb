/*
 * Reported stages of a setting write: Started, Succeeded or Failed.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

public enum SettingWriteStatus
{
    Started,
    Succeeded,
    Failed
}

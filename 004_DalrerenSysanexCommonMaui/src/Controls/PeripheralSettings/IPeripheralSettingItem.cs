/*
 * Read-only description of one peripheral setting: its texts, a read-only flag and the view model
 * of its control.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

public interface IPeripheralSettingItem
{
    string Title { get; }
    string Description { get; }
    string Note { get; }
    bool IsReadOnly { get; }

    PeripheralSettingControlViewModel Control { get; }
}

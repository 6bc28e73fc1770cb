/*
 * Holds one read-only setting history entry: numeric value, timestamp, automatic flag and optional
 * display text.
 */
using System;

namespace Dalreren.Sysanex.Common.Maui.Controls.SettingsHistoryDrawer;

public class SettingHistoryItem
{
    /// <summary>
    /// Omitted optional arguments leave IsAuto false and DisplayValue null.
    /// </summary>
    public SettingHistoryItem(double value, DateTime timeStamp, bool isAuto = false, string displayValue = null)
    {
        Value = value;
        IsAuto = isAuto;
        TimeStamp = timeStamp;
        DisplayValue = displayValue;
    }
    public double Value { get; }
    public bool IsAuto { get; }
    public DateTime TimeStamp { get; }   
    public string DisplayValue { get; }

}

/*
 * Immutable record describing what caused a setting change, created only through its factories.
 * ActionName is set only by ActionSideEffect and stays null for every other kind.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.DeviceSettingSnapshots;

public sealed record SettingChangeTrigger
{
    private SettingChangeTrigger() {}

    public SettingChangeTriggerKind Kind { get; private init; }
    public string? ActionName { get; private init; }

    /// <summary>
    /// Kind is left at the enum's default value.
    /// </summary>
    public static SettingChangeTrigger Unknown() =>
        new();

    public static SettingChangeTrigger Manual() =>
        new() 
        { 
            Kind = SettingChangeTriggerKind.Manual 
        };

    public static SettingChangeTrigger ActionSideEffect(string actionName)
    {
        // Rejects null, empty or whitespace names with ArgumentException.
        ArgumentException.ThrowIfNullOrWhiteSpace(actionName);

        return new() 
        { 
            Kind = SettingChangeTriggerKind.ActionSideEffect, 
            ActionName = actionName 
        };
    }
    
    public static SettingChangeTrigger AutomationRule() =>
        new() 
        { 
            Kind = SettingChangeTriggerKind.AutomationRule 
        };
}

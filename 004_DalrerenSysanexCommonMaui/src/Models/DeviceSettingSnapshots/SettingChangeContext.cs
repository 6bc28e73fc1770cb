/*
 * Immutable record pairing who changed a setting with what triggered the change. The private
 * constructor and private init setters mean instances come only from the static factories. Being
 * records, two contexts with equal actor and equal trigger compare equal.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.DeviceSettingSnapshots;

public sealed record SettingChangeContext
{
    private SettingChangeContext() { }
    
    public SettingChangeActorKind Actor { get; private init; }
    public SettingChangeTrigger Trigger { get; private init; } = SettingChangeTrigger.Unknown();
    
    /// <summary>
    /// Actor stays at the enum's default value, and the trigger is Unknown.
    /// </summary>
    public static SettingChangeContext Unknown()
    {
        return new();
    }
    
    public static SettingChangeContext Manual(SettingChangeActorKind actor)
    {
        return new()
        {
            Actor = actor,
            Trigger = SettingChangeTrigger.Manual()
        };
    }
    
    /// <summary>
    /// A null or whitespace action name throws ArgumentException from the trigger factory before
    /// any context is built.
    /// </summary>
    public static SettingChangeContext ActionSideEffect(
        SettingChangeActorKind actor,
        string actionName)
    {
        return new()
        {
            Actor = actor,
            Trigger = SettingChangeTrigger.ActionSideEffect(actionName)
        };
    }
    
    public static SettingChangeContext AutomationRule(
        SettingChangeActorKind actor = SettingChangeActorKind.System)
    {
        return new()
        {
            Actor = actor,
            Trigger = SettingChangeTrigger.AutomationRule()
        };
    }
}

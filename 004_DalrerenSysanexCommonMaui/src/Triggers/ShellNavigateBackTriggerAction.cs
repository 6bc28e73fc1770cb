/*
 * Trigger action that navigates the current Shell one level back with the relative route "..".
 */
namespace Dalreren.Sysanex.Common.Maui.Triggers;

public class ShellNavigateBackTriggerAction : TriggerAction<VisualElement>
{
    protected override async void Invoke(VisualElement sender)
    {
        await Shell.Current.GoToAsync("..");
    }
}

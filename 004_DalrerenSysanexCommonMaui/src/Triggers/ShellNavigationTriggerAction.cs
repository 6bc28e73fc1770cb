/*
 * Trigger action that navigates the current Shell to the bound Route and does nothing when Route
 * is blank.
 */
namespace Dalreren.Sysanex.Common.Maui.Triggers;

public class ShellNavigationTriggerAction : TriggerAction<VisualElement>
{
    public string Route { get; set; }

    protected override async void Invoke(VisualElement sender)
    {
        if (string.IsNullOrWhiteSpace(Route)) return;

        await Shell.Current.GoToAsync(Route);
    }
}

/*
 * Keeps the device display awake while the attached page is on screen. Attaching subscribes to the
 * page's Appearing and Disappearing events, which set and clear the app-wide
 * DeviceDisplay.Current.KeepScreenOn flag. Detaching unsubscribes both handlers, so a detached
 * page no longer changes the flag.
 */
using Microsoft.Maui.Devices;

namespace Dalreren.Sysanex.Common.Maui.Behaviors
{
    public class KeepScreenOnBehavior : Behavior<Page>
    {
        protected override void OnAttachedTo(Page bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.Appearing += OnPageAppearing;
            bindable.Disappearing += OnPageDisappearing;
        }

        protected override void OnDetachingFrom(Page bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.Appearing -= OnPageAppearing;
            bindable.Disappearing -= OnPageDisappearing;
        }

        private void OnPageAppearing(object? sender, EventArgs e)
        {
            DeviceDisplay.Current.KeepScreenOn = true;
        }

        private void OnPageDisappearing(object? sender, EventArgs e)
        {
            DeviceDisplay.Current.KeepScreenOn = false;
        }
    }
}

/*
 * Success variant of the note, using the PositiveBackground resource and the ic_success_note icon.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    public partial class SysaNexSuccessNote : BionicNote
    {
        protected override Color GetNoteBackground()
        {
            // A default Color replaces a missing app or a non-Color resource.
            return Application.Current?.Resources["PositiveBackground"] as Color ?? new Color();
        }

        protected override string GetIconSource()
        {
            return "ic_success_note";
        }

    }
}

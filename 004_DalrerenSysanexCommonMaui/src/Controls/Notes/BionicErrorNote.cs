/*
 * Error variant of the note, using the NegativeBackground resource and the ic_error_note icon.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    public partial class BionicErrorNote : BionicNote
    {
        protected override Color GetNoteBackground()
        {
            // Falls back to a default Color when there is no current app or the resource is not a
            // Color.
            return Application.Current?.Resources["NegativeBackground"] as Color ?? new Color();
        }


        protected override string GetIconSource()
        {
            return "ic_error_note";
        }

    }
}

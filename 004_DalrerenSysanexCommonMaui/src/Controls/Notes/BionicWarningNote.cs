/*
 * Warning variant of the note, using the WarningDarkBackground resource and the ic_warning_note
 * icon, and it repeats the base's NoteContent content property.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    [ContentProperty(nameof(NoteContent))]
    public partial class BionicWarningNote : BionicNote
    {
        protected override Color GetNoteBackground()
        {
            // Uses the same fallback to a default Color as the other note variants.
            return Application.Current?.Resources["WarningDarkBackground"] as Color ?? new Color();
        }

        protected override string GetIconSource()
        {
            return "ic_warning_note";
        }

    }
}

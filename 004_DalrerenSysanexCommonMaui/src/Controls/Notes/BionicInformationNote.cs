/*
 * Information variant of the note, using the InformationDarkBackground resource and the
 * ic_information_note icon.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    public partial class BionicInformationNote : BionicNote
    {
        protected override Color GetNoteBackground()
        {
            // A missing application or a non-Color value gives a default Color instead of null.
            return Application.Current?.Resources["InformationDarkBackground"] as Color ?? new Color();
        }


        protected override string GetIconSource()
        {
            return "ic_information_note";
        }

    }
}

/*
 * Link button preset for notes: small size and start alignment, so it does not stretch across the
 * note.
 */
using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Controls.Buttons;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    public class BionicNoteButton : BionicLinkButton
    {



        public BionicNoteButton()
        {
            Size = ButtonSize.Small;
            HorizontalOptions = LayoutOptions.Start;
        }
    }
}

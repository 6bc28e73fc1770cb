/*
 * Two display sizes, Small and Large, for note controls.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Notes;

public enum BionicNoteSize
{
    Small,
    Large
}

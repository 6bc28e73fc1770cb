/*
 * Backs a XAML resource dictionary, filling it with the markup's resources when constructed.
 */
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    public partial class NoteStyles : ResourceDictionary
    {
        public NoteStyles()
        {
            // Generated from the paired XAML markup.
            InitializeComponent();
        }
    }
}

using Microsoft.Maui.Controls;
using Dalreren.Sysanex.Common.Maui.Resources.Styles;

namespace Dalreren.Sysanex.Common.Maui.Controls.Notes
{
    /// <summary>
    /// Represents a title label specifically used within a <see cref="BionicNote"/> context.
    /// Inherits from MAUI's <see cref="Label"/> and provides default styling
    /// tailored for note headers or titles.
    /// </summary>
    /// <remarks>
    /// This class simplifies the use of a titled label in notes by initializing
    /// with consistent styling suitable for clear and distinguishable note headings.
    /// </remarks>
    public partial class BionicNoteTitle : Label
    {
        public BionicNoteTitle()
        {
            // Loads the XAML resources whose implicit style makes the title Body2Label with
            // BoldFont.
            InitializeComponent();
        }
    }

}

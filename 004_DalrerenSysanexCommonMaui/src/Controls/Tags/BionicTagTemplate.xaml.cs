namespace Dalreren.Sysanex.Common.Maui.Controls.Tags;

public partial class BionicTagTemplate
{
    /// <summary>
    /// A resource dictionary with control template pre-set.
    /// </summary>
    public BionicTagTemplate()
    {
        // Loads the XAML; without it, the tag templates and default tag style don't exist.
        InitializeComponent();
    }
}

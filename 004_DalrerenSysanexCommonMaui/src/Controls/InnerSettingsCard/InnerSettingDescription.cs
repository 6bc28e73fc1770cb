namespace Dalreren.Sysanex.Common.Maui.Controls.InnerSettingsCard;

/// <summary>
/// InnerSettingDescription
/// A simple description label styled from shared resources.
/// </summary>
public partial class InnerSettingDescription : Label
{
    public InnerSettingDescription()
    {
        // Loads the margin, style and colour from XAML. Body2Label and TextLight must exist as
        // resources by then.
        InitializeComponent();
    }
}

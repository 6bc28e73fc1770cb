/*
 * Adds a bindable Information string to the information-note base; it has no change callback, so
 * setting it only stores the value for bindings to read.
 */
using Dalreren.Sysanex.Common.Maui.Controls.Notes;

namespace Dalreren.Sysanex.Common.Maui.Controls.InnerSettingsCard;

public partial class InnerSettingDetailsInformation : BionicInformationNote
{
    public static readonly BindableProperty InformationProperty =
        BindableProperty.Create(
            nameof(Information),
            typeof(string),
            typeof(InnerSettingDetailsInformation));

    public string Information
    {
        get => (string)GetValue(InformationProperty);
        set => SetValue(InformationProperty, value);
    }

    public InnerSettingDetailsInformation()
    {
        InitializeComponent();
    }
}

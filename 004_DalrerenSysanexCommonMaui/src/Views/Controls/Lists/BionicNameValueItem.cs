/*
 * Bindable name/value pair for lists that title-cases the name when it is set and shows a dash for
 * a null value.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Humanizer;

namespace Dalreren.Sysanex.Common.Maui.Views.Controls.Lists;

public sealed partial class BionicNameValueItem : ObservableObject
{
    private string name;

    public string Name
    {
        get => name;
        // A null name stays null, because Titleize runs only on a non-null value.
        set => SetProperty(ref name, value?.Titleize());
    }
    
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayValue))]
    private string? value;
    
    public string DisplayValue => Value ?? "-";
}

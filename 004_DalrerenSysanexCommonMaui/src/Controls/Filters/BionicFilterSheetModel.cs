/*
 * Holds the filter sheet's flat list of headers and checkboxes and its open state, and hands the
 * chosen filter back to its owner. Open and Apply are exposed as generated commands. Apply closes
 * the sheet first and then passes the model to the callback, which can read Filter to get the
 * options checked at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public sealed partial class BionicFilterSheetModel : ObservableObject
{
    private readonly Action<BionicFilterSheetModel> _onApplied;

    [ObservableProperty]
    public partial bool IsOpen { get; set; }

    public IReadOnlyList<FilterListItem> Items { get;}

    public FilterResult Filter
    {
        get
        {
            // Recomputed on every read: with two of five options checked it returns a
            // SelectedSettingsFilter holding those two, and with none checked it returns
            // NoSettingsFilter.
            var checked_ = Items.OfType<FilterCheckboxItem>().Where(i => i.IsChecked).ToList();
            if (checked_.Count == 0)
                return new NoSettingsFilter();
            return new SelectedSettingsFilter(checked_);
        }
    }

    public BionicFilterSheetModel(IReadOnlyList<FilterListItem> items, Action<BionicFilterSheetModel> onApplied)
    {
        ArgumentNullException.ThrowIfNull(onApplied);
        _onApplied = onApplied;
        Items = items;
    }

    [RelayCommand]
    private void Open() => IsOpen = true;

    [RelayCommand]
    private void Apply()
    {
        IsOpen = false;
        _onApplied(this);
    }

    public void ClearAll()
    {
        foreach (var item in Items.OfType<FilterCheckboxItem>())
            item.IsChecked = false;
    }

    public void Uncheck(FilterCheckboxItem item) => item.IsChecked = false;
}

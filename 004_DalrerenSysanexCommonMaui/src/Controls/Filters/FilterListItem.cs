/*
 * Defines the list entries: a header whose check state mirrors its options, checkbox options that
 * report their changes to their header, and the filter result for checked options.
 */
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public abstract partial class FilterListItem : ObservableObject
{
    public string Name { get; init; } = string.Empty;
}

public sealed partial class FilterHeaderItem : FilterListItem
{
    public IReadOnlyList<FilterCheckboxItem> Options { get; internal init; } = [];

    [ObservableProperty]
    public partial bool IsChecked { get; set; }

    bool isUpdating;

    partial void OnIsCheckedChanged(bool value)
    {
        // The flag stops a loop between header and options: setting the options here calls
        // UpdateFromChildren, which then returns early instead of setting the header again.
        if (isUpdating) return;
        isUpdating = true;
        foreach (var option in Options)
            option.IsChecked = value;
        isUpdating = false;
    }

    internal void UpdateFromChildren()
    {
        if (isUpdating) return;
        isUpdating = true;
        // An empty group never counts as checked; with three options, the header becomes checked
        // only when all three are checked.
        IsChecked = Options.Count > 0 && Options.All(o => o.IsChecked);
        isUpdating = false;
    }
}

public sealed partial class FilterCheckboxItem : FilterListItem
{
    [ObservableProperty]
    public partial bool IsChecked { get; set; }

    internal FilterHeaderItem Header { get; set; } = null!;

    partial void OnIsCheckedChanged(bool value) => Header.UpdateFromChildren();
}

public record SelectedSettingsFilter(IReadOnlyList<FilterCheckboxItem> CheckboxItems) : FilterResult;

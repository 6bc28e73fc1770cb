/*
 * Shows the checked options of a bound BionicFilterSheetModel as removable chips and rebuilds them
 * whenever any option's IsChecked changes. Setting Model moves the PropertyChanged subscriptions
 * from the old model's checkboxes to the new one's, then rebuilds. Each rebuild lays out a
 * clear-all chip, then the item chips, then an expand or collapse chip when more than five items
 * are checked. The bar hides itself when nothing is checked.
 */
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Nalu;

namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public partial class FilterChipBar : ExpanderViewBox
{
    const int MaxVisibleChips = 5;

    public static readonly BindableProperty ModelProperty = BindableProperty.Create(
        nameof(Model), typeof(BionicFilterSheetModel), typeof(FilterChipBar), propertyChanged: OnModelChanged);

    public BionicFilterSheetModel Model
    {
        get => (BionicFilterSheetModel)GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }

    /// <summary>
    /// Kept across rebuilds, so the bar stays expanded while options are checked or unchecked,
    /// until the toggle chip is pressed again.
    /// </summary>
    bool _isExpanded;

    public FilterChipBar()
    {
        InitializeComponent();
    }

    static void OnModelChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not FilterChipBar bar) return;

        if (oldValue is BionicFilterSheetModel oldModel)
        {
            foreach (var item in oldModel.Items.OfType<FilterCheckboxItem>())
                item.PropertyChanged -= bar.OnCheckboxChanged;
        }

        if (newValue is BionicFilterSheetModel newModel)
        {
            foreach (var item in newModel.Items.OfType<FilterCheckboxItem>())
                item.PropertyChanged += bar.OnCheckboxChanged;
        }

        bar.RebuildChips();
    }

    void OnCheckboxChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(FilterCheckboxItem.IsChecked))
            RebuildChips();
    }

    void RebuildChips()
    {
        // Chips are never updated in place; every rebuild discards them and builds a fresh set.
        chipLayout.Children.Clear();

        if (Model is null)
        {
            IsVisible = false;
            return;
        }

        var checkedItems = Model.Items.OfType<FilterCheckboxItem>().Where(i => i.IsChecked).ToList();

        if (checkedItems.Count == 0)
        {
            IsVisible = false;
            return;
        }

        IsVisible = true;

        var clearAll = new ClearAllChip { Command = new Command(() => Model.ClearAll()) };
        chipLayout.Children.Add(clearAll);

        // With eight checked items and the bar collapsed, five item chips show and the toggle chip
        // reads "+ 3"; when expanded, all eight show.
        var visible = _isExpanded ? checkedItems : checkedItems.Take(MaxVisibleChips).ToList();
        foreach (var item in visible)
        {
            var chip = new FilterItemChip { Item = item };
            chip.RemoveRequested += OnRemoveRequested;
            chipLayout.Children.Add(chip);
        }

        if (checkedItems.Count > MaxVisibleChips)
        {
            var expandCollapse = new ExpandCollapseChip(checkedItems.Count - MaxVisibleChips, _isExpanded)
            {
                Command = new Command(ToggleExpand)
            };
            chipLayout.Children.Add(expandCollapse);
        }
    }

    /// <summary>
    /// Unchecking raises PropertyChanged on the item, and the subscription made in OnModelChanged
    /// then rebuilds the bar.
    /// </summary>
    void OnRemoveRequested(object? sender, FilterCheckboxItem item) =>
        Model?.Uncheck(item);

    void ToggleExpand()
    {
        _isExpanded = !_isExpanded;
        RebuildChips();
    }
}

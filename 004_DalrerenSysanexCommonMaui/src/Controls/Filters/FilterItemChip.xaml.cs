/*
 * A chip for one checked option. It shows the option's Name and, when tapped, raises
 * RemoveRequested with that option so the owning bar can uncheck it. The chip itself never changes
 * the option.
 */
using Dalreren.Sysanex.Common.Maui.Views.Controls.Chips;

namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public partial class FilterItemChip : BionicChipControl
{
    public static readonly BindableProperty ItemProperty = BindableProperty.Create(
        nameof(Item), typeof(FilterCheckboxItem), typeof(FilterItemChip), propertyChanged: OnItemChanged);

    public FilterCheckboxItem Item
    {
        get => (FilterCheckboxItem)GetValue(ItemProperty);
        set => SetValue(ItemProperty, value);
    }

    public event EventHandler<FilterCheckboxItem>? RemoveRequested;

    public FilterItemChip()
    {
        InitializeComponent();
        Command = new Command(OnRemove);
    }

    static void OnItemChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Text is set only from a non-null item, so clearing Item leaves the previous text in
        // place.
        if (bindable is FilterItemChip chip && newValue is FilterCheckboxItem item)
            chip.Text = item.Name;
    }

    void OnRemove()
    {
        if (Item is { } item)
            RemoveRequested?.Invoke(this, item);
    }
}

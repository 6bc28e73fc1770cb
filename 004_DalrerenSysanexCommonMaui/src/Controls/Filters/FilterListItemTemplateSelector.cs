/*
 * Picks the header template for FilterHeaderItem entries and the checkbox template for every other
 * item, including FilterCheckboxItem.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public class FilterListItemTemplateSelector : DataTemplateSelector
{
    public DataTemplate? HeaderTemplate { get; set; }
    public DataTemplate? CheckboxTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container) =>
        item is FilterHeaderItem
            ? HeaderTemplate!
            : CheckboxTemplate!;
}

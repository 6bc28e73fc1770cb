/*
 * Builds the flat list the filter sheet shows. Each group adds a header followed directly by its
 * options, and every option is linked back to its header so the header's check state can follow
 * its options.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Filters;

public sealed class FilterListBuilder
{
    readonly List<FilterListItem> items = [];

    public FilterListBuilder AddGroup(string name, IEnumerable<string> options)
    {
        var optionItems = options
            .Select(option => new FilterCheckboxItem { Name = option })
            .ToList();

        var header = new FilterHeaderItem { Name = name, Options = optionItems };
        foreach (var item in optionItems)
            item.Header = header;
        items.Add(header);
        items.AddRange(optionItems);
        return this;
    }

    public IReadOnlyList<FilterListItem> Build() => items;
}

/*
 * Filter result that carries a read-only list of selected checkbox items.
 */
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Maui.Controls.Filters
{
    public record SelectedSettingsFilter(IReadOnlyList<FilterCheckboxItem> SelectedOptions) : FilterResult;
}

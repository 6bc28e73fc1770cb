/*
 * Data for one accordion group: its title, child items and two count texts.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Accordion;

public class AccordionGroupSection
{
    public string Title { get; set; } = "";
    public IEnumerable<AccordionChildItem> AccordionItemsSource { get; set; } = [];
    /// <summary>
    /// Unlike Title, these two counts start as null when never set.
    /// </summary>
    public string StepCount { get; set; }
    public string GroupCount { get; set; }
}

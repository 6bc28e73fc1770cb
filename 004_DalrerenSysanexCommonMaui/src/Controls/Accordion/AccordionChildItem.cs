/*
 * Plain data holder pairing a named entry with its old and new string values.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Accordion;

public class AccordionChildItem
{
    public string Name { get; set; }
    public string OldValue { get; set; }
    public string NewValue { get; set; }
}

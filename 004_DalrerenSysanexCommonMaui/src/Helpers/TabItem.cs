namespace Dalreren.Sysanex.Common.Maui.Helpers;

/// <summary>
/// One tab of a ScrollableTabViewControl: the header text and the view shown while the tab is
/// selected (an empty view when null).
/// </summary>
public class TabItem
{
    public TabItem(string header, View? content = null)
    {
        Header = header;
        Content = content;
    }

    public string Header { get; }

    public View? Content { get; }
}

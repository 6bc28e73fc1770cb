namespace Dalreren.Sysanex.Common.Models.Web;

/// <summary>
/// A support report; attachments travel beside it as parts of the same form.
/// </summary>
public class SubmitReportRequest
{
    public string Category { get; set; }
    public string Summary { get; set; }
    public string Description { get; set; }
    public string App { get; set; }
}

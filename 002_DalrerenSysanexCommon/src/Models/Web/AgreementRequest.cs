/*
 * Sends a list of agreement strings together with a language id.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

public class AgreementRequest
{
    public List<string> Agreements { get; set; }
    public string LanguageId { get; set; }
}

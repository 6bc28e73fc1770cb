/*
 * Config document query validation error with no inner cause and a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class InvalidQueryConfigDocumentException : Xeption
    {
        public InvalidQueryConfigDocumentException()
            : base("Invalid query config document error occurred")
        { }
    }
}

/*
 * Marks a config document access as unauthorized, wrapping any Exception as its cause with fixed
 * text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class UnauthorizedConfigDocumentException : Xeption
    {
        public UnauthorizedConfigDocumentException(Exception innerException)
            : base("Unauthorized config document error occurred", innerException)
        { }
    }
}

/*
 * Wraps any Exception as an unauthorized config document error, keeping the original as its inner
 * exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class UnauthorizedConfigDocumentException : Xeption
{
    public UnauthorizedConfigDocumentException(Exception innerException)
        : base(message: "Unauthorized config document error occurred", innerException)
    { }
}

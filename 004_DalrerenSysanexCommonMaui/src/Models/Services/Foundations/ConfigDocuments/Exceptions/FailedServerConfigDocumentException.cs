/*
 * Wraps any Exception as a failed server error for config documents, keeping it as the inner
 * exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class FailedServerConfigDocumentException : Xeption
{
    public FailedServerConfigDocumentException(Exception innerException)
        : base(message: "Failed config document server error occurred", innerException)
    { }
}

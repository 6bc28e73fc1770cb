/*
 * Wraps any Exception, not only an Xeption, as a failed config document service error.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class FailedConfigDocumentServiceException : Xeption
{
    public FailedConfigDocumentServiceException(Exception innerException)
        : base(message: "Failed config document service error occurred", innerException)
    { }
}

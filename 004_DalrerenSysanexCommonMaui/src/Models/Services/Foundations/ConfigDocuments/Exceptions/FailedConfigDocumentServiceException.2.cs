/*
 * Wraps any raw Exception from the config document service path in a Xeption with fixed text.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class FailedConfigDocumentServiceException : Xeption
    {
        public FailedConfigDocumentServiceException(Exception innerException)
            : base("Failed config document service error occurred", innerException)
        { }
    }
}

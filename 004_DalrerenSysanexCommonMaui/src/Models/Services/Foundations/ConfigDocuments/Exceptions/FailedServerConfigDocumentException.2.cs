/*
 * Wraps any raw Exception as a config document server failure, always with the same message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class FailedServerConfigDocumentException : Xeption
    {
        public FailedServerConfigDocumentException(Exception innerException)
            : base("Failed config document server error occurred", innerException)
        { }
    }
}

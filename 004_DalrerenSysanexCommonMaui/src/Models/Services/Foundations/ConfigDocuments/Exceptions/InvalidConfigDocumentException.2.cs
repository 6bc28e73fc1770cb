/*
 * Config document validation fault that can be raised with no cause or around any Exception; both
 * constructors share one fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class InvalidConfigDocumentException : Xeption
    {
        public InvalidConfigDocumentException()
            : base("Invalid config document error occurred")
        { }
        public InvalidConfigDocumentException(Exception innerException)
            : base("Invalid config document error occurred", innerException)
        { }
    }
}

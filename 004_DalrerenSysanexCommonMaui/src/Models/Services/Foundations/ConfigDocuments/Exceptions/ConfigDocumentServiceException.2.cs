/*
 * Config document service error wrapping an inner Xeption with a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class ConfigDocumentServiceException : Xeption
    {
        public ConfigDocumentServiceException(Xeption innerException)
            : base("Config document service error occurred", innerException)
        { }
    }
}

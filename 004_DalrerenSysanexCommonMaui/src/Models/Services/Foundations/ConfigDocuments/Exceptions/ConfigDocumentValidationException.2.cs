/*
 * Config document validation error whose only constructor wraps an inner Xeption under a fixed
 * message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class ConfigDocumentValidationException : Xeption
    {
        public ConfigDocumentValidationException(Xeption innerException)
            : base("Config document validation error occurred", innerException)
        { }
    }
}

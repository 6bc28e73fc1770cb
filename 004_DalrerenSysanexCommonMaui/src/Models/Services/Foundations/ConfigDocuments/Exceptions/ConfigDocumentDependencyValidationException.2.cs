/*
 * Config document dependency validation error; it takes an inner Xeption and always uses the same
 * fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class ConfigDocumentDependencyValidationException : Xeption
    {
        public ConfigDocumentDependencyValidationException(Xeption innerException)
            : base("Config document dependency validation error occurred", innerException)
        { }
    }
}

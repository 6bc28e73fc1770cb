/*
 * Config document dependency error that wraps an inner Xeption under a fixed message.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions
{
    public class ConfigDocumentDependencyException : Xeption
    {
        public ConfigDocumentDependencyException(Xeption innerException)
            : base("Config document dependency error occurred", innerException)
        { }
    }
}

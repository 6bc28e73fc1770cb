/*
 * Wraps an inner Xeption under a fixed localization-client error message.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Clients.Localizations.Exceptions;

public class LocalizationClientException : Xeption
{
    public LocalizationClientException(Xeption innerException)
        : base(message: "Localization client error occurred", innerException)
    { }
}

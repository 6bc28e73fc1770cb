using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Clients.Localizations.Exceptions;

/// <summary>
/// Wraps a Xeption from localization client calls under a fixed message, keeping the original as
/// inner.
/// </summary>
public class LocalizationClientException : Xeption
{
    public LocalizationClientException(Xeption innerException)
        : base(message: "Localization client error occurred", innerException) { }
}

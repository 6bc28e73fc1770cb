/*
 * Signals an invalid localization with a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Localizations.Exceptions;

public class InvalidLocalizationException : Xeption
{
    public InvalidLocalizationException() : base("Localization is invalid")
    {
    }

}

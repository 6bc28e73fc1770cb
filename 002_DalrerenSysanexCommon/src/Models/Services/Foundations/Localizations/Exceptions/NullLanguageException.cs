/*
 * Signals a null language using a fixed message and no inner exception.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Localizations.Exceptions;

public class NullLanguageException : Xeption
{
    public NullLanguageException() : base("Language is null")
    {
    }
}

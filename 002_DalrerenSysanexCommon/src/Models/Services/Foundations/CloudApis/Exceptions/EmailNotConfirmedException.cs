/*
 * Signals, with a fixed message and no inner exception, that an email is unconfirmed.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class EmailNotConfirmedException : Xeption
{
    public EmailNotConfirmedException() : base("Email has not been confirmed")
    {
    }

}

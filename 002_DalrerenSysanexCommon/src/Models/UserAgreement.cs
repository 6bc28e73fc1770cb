/*
 * Records that a user accepted a translation term in a given language. It stores the time of
 * acceptance as a DateTimeOffset and the version timestamps of the term and of the translation.
 */
using System;

namespace Dalreren.Sysanex.Common.Models;

// Describes the Terms and Conditions a user has agreed to
public class UserAgreement
{
    public string UserId { get; set; }

    public string TranslationTermId { get; set; }

    public string LanguageId { get; set; }

    public DateTimeOffset Created { get; set; }

    public DateTime TranslationTermVersionTimeStamp { get; set; }
    public DateTime TranslationVersionTimeStamp     { get; set; }

    public User            User            { get; set; }
    public TranslationTerm TranslationTerm { get; set; }
    public Language        Language        { get; set; }
}

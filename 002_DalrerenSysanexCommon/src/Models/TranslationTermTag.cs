/*
 * Join entity that tags a translation term with a tag, recording who added it and when, with
 * navigation references to term, tag and author.
 */
using System;

namespace Dalreren.Sysanex.Common.Models;

public class TranslationTermTag
{
    public DateTime Created { get; set; }
    public string TranslationTermId { get; set; }
    public string TagId { get; set; }
    public string AuthorId { get; set; }
    public virtual TranslationTerm TranslationTerm { get; set; }
    public virtual Tag Tag { get; set; }
    public virtual User Author { get; set; }
}

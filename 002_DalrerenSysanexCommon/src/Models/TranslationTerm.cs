/*
 * Source text to be translated, with a note, its time of change and its translations and tags.
 */
using System;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Models;

public class TranslationTerm
{
    public string Id             { get; set; }
    /// <summary>
    /// Defaults to en-US unless it is set.
    /// </summary>
    public string TextLanguageId { get; set; } = "en-US";
    public DateTime Modified        { get; set; }

    public string Text { get; set; }

    public string Note { get; set; }

    // navigation property:

    public virtual ICollection<Translation> Translations { get; set; }
    public virtual ICollection<TranslationTermTag> TranslationTermTags { get; set; }

}

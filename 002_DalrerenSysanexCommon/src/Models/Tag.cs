using System;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Models;

/// <summary>
/// Label that groups translation terms.
/// </summary>
public class Tag
{
    public string Id { get; set; }
    public DateTime Created { get; set; }
    public DateTime Modified { get; set; }
    public string Description { get; set; }
    public string AuthorId { get; set; }

    public virtual ICollection<TranslationTermTag> TranslationTermTags { get; set; }
}

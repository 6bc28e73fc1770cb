/*
 * Extends DocumentBase with the time the document was last synced.
 */
using System;

namespace Dalreren.Sysanex.Common.Models;

public class Document : DocumentBase
{
    public DateTime SyncedAt { get; set; }
}

/*
 * One language's text for a translation term, with its author, status and time of change. The term
 * and language navigation properties are left out of JSON.
 */
using System;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models;

public class Translation
{

    public string Id { get; set; }

    public DateTime Modified { get; set; }

    public string Text { get; set; }

    // foreign keys

    public string TranslationTermId { get; set; }

    public string LanguageId { get; set; }

    public string AuthorId { get; set; }

    public TranslationStatus Status { get; set; }

    //navigation properties:

    [JsonIgnore] public TranslationTerm TranslationTerm { get; set; }

    [JsonIgnore] public Language Language { get; set; }
}

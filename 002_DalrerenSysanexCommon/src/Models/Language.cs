using System;

namespace Dalreren.Sysanex.Common.Models;

/// <summary>
/// A language keyed by its culture name, for example "en-US".
/// </summary>
public class Language
{
    public string Id { get; set; }
    public DateTime Created { get; set; }
    public string Name { get; set; }
    public string NativeName { get; set; }
    public string TwoLetterISOLanguageName { get; set; }
}

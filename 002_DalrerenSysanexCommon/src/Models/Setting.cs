using System;

namespace Dalreren.Sysanex.Common.Models;

/// <summary>
/// A stored key/value pair; the value is kept as text.
/// </summary>
public class Setting
{
    public string Id { get; set; }
    public DateTime Created { get; set; }
    public DateTime Modified { get; set; }
    public string Value { get; set; }
    public string Description { get; set; }
}

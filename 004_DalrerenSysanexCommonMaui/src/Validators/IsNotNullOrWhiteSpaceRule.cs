namespace Dalreren
.Sysanex
.Common
.Maui
.Validators
;

/// <summary>
/// Represents a "is not null or whitespace"-rule.
/// </summary>
/// <typeparam name="TItem">The type of the value to validate. Only <see langword="string" /> is supported.</typeparam>
public class IsNotNullOrWhiteSpaceRule<TItem> : IValidationRule<TItem>
{
    /// <inheritdoc/>
    public bool Check(TItem value) => value is string s && !string.IsNullOrWhiteSpace(s);

    /// <inheritdoc/>
    public string ValidationMessage { get; set; } = string.Empty;
}

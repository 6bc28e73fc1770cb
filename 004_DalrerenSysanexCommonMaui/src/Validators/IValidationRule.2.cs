namespace Dalreren.Sysanex.Common.Maui.Validators;

/// <summary>
/// A validation rule interface that validates user input.
/// </summary>
/// <typeparam name="TItem">The object type to validate.</typeparam>
public interface IValidationRule<TItem>
{
    /// <summary>
    /// Gets or sets a message displayed when the rule check fails.
    /// </summary>
    string ValidationMessage { get; set; }

    /// <summary>
    /// Performs a validation check on the item.
    /// </summary>
    /// <param name="value">Value to check.</param>
    /// <returns>True if the value passes the validation check, otherwise false.</returns>
    bool Check(TItem value);
}

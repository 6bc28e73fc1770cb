using System
.Collections.Generic
;
using System
.Linq
;
using CommunityToolkit
.Mvvm
.ComponentModel
;

namespace Dalreren
.Sysanex
.Common
.Maui
.Validators
;

/// <summary>
/// Represents a value to validate.
/// </summary>
/// <typeparam name="TItem">The type of the value to validate.</typeparam>
public partial class ValidatableObject<TItem> : ObservableObject
{
    /// <summary>
    /// Gets or sets a value indicating whether the item is valid.
    /// </summary>
    [ObservableProperty]
    bool isValid = true;

    /// <summary>
    /// Gets or sets the value to validate.
    /// </summary>
    [ObservableProperty]
    TItem value = default!;

    /// <summary>
    /// Gets or sets the validations that are used to validate the value.
    /// </summary>
    public List<IValidationRule<TItem>> Validations { get; set; } = [];

    /// <summary>
    /// Gets or sets the validation errors that occurred.
    /// </summary>
    [ObservableProperty]
    IEnumerable<string> errors  = [];

    /// <summary>
    /// Validates the value.
    /// </summary>
    /// <returns>Returns <see langword="true" /> if the value is valid, <see langword="false" /> otherwise.</returns>
    public bool Validate()
    {
        // ToArray fixes the error list, so IsValid and bindings read it without rerunning every
        // rule. Each failing rule adds its message in list order, and a null rule list yields no
        // errors.
        Errors = Validations?.Where(v => !v.Check(Value))?.Select(v => v.ValidationMessage)?.ToArray() ?? Enumerable.Empty<string>();
        // An empty or null rule list always counts as valid.
        IsValid = !Errors.Any();
        return IsValid;
    }
}

using ErrorOr;
using FluentValidation.Results;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Validations;

/// <summary>
/// Converts a FluentValidation result into a list of ErrorOr errors.
/// </summary>
public static class FluentValidationErrorOrMapper
{
    /// <summary>
    /// Errors with a null ErrorCode get the code "validation". A valid result gives an empty list.
    /// </summary>
    public static List<Error> AsErrors(this ValidationResult result)
    {
        return result.Errors
            .Select(f => Error.Validation(
                code: f.ErrorCode ?? "validation",
                description: f.ErrorMessage))
            .ToList();
    }
}

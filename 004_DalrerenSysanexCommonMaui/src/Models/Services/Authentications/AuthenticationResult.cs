/*
 * Immutable outcome of an authentication call, built only through Success or Failure. It exposes
 * whether the call succeeded, the error kind, an optional raw message, and a localization key
 * derived from the error kind.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Authentications;

public class AuthenticationResult
{
    public bool IsSuccess { get; private set; }
    public AuthenticationErrorType ErrorType { get; private set; }
    public string? ErrorMessage { get; private set; }
    
    /// <summary>
    /// Recomputed from ErrorType on every read. A success result has ErrorType None, which is not
    /// listed in the switch, so it also yields the fallback key.
    /// </summary>
    public string LocalizedErrorMessageId => this.GetLocalizedErrorMessageId();

    private string GetLocalizedErrorMessageId()
    {
        // Each listed error kind maps to a fixed resource key, and any other value falls to
        // something_went_wrong. For example, Failure(InvalidToken) gives invalid_token.
        return this.ErrorType switch
        {
            AuthenticationErrorType.EmailAlreadyExists => "email_is_already_taken",
            AuthenticationErrorType.InvalidCustomerNumber => "Not_valid_customer_number",
            AuthenticationErrorType.InvalidEmailOrPassword => "invalid_email_or_password",
            AuthenticationErrorType.EmailNotConfirmed => "email_not_confirmed",
            AuthenticationErrorType.UserLockedOut => "user_locked_out",
            AuthenticationErrorType.InvalidToken => "invalid_token",
            AuthenticationErrorType.NoInternetConnection => "no_internet_connection",
            AuthenticationErrorType.InsufficientPermissions => "insufficient_permissions",
            AuthenticationErrorType.OldPasswordDoesNotMatchCurrentPassword => "old_password_does_not_match",
            AuthenticationErrorType.NewPasswordIsSameAsOldPassword => "new_password_same_as_old",
            AuthenticationErrorType.RefreshTokenExpired => "refresh_token_expired",
            AuthenticationErrorType.OperationCanceled => "operation_canceled",
            _ => "something_went_wrong"
        };
    }

    private AuthenticationResult()
    {
    }

    public static AuthenticationResult Success() => new()
    {
        IsSuccess = true,
        ErrorType = AuthenticationErrorType.None,
        ErrorMessage = null
    };

    /// <summary>
    /// The message is stored as given and may be null. It has no effect on the localization key.
    /// </summary>
    public static AuthenticationResult Failure(AuthenticationErrorType errorType, string? errorMessage = null) => new()
    {
        IsSuccess = false,
        ErrorType = errorType,
        ErrorMessage = errorMessage
    };
}

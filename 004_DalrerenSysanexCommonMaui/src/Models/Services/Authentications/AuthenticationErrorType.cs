/*
 * Outcome codes for authentication operations. None is the zero default, followed by account,
 * credential, password-change, token, cancellation and connectivity failures. UnknownError covers
 * every other failure.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Authentications
{
    public enum AuthenticationErrorType
    {
        None,
        EmailAlreadyExists,
        EmailNotConfirmed,
        InsufficientPermissions,
        UserLockedOut,
        InvalidEmailOrPassword,
        InvalidCustomerNumber,
        OldPasswordDoesNotMatchCurrentPassword,
        NewPasswordIsSameAsOldPassword,
        InvalidToken,
        RefreshTokenExpired,
        OperationCanceled,
        NoInternetConnection,
        UnknownError
    }
}

/*
 * Reasons a cloud account request can be rejected, covering registration, login, password changes
 * and tokens. Values are implicit from 0.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

public enum CloudValidationResponse
{
    UserAlreadyExists,
    EmailNotConfirmed,
    InsufficientPermissions,
    UserIsLockedOut,
    InvalidEmailOrPassword,
    CustomerNumberDoesNotExist,
    OldPasswordDoesNotMatchCurrentPassword,
    NewPasswordIsSameAsOldPassword,
    InvalidToken,
    RefreshTokenExpired
}

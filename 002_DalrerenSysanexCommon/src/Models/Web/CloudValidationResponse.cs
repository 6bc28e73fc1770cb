/*
 * Reasons a cloud authentication or account request is rejected. InsufficientPermissions is 0, so
 * it is also what an unset value reads as.
 */
namespace Dalreren.Sysanex.Common.Models.Web;

public enum CloudValidationResponse
{
    InsufficientPermissions = 0,
    UserIsLockedOut = 1,
    InvalidEmailOrPassword = 2,
    CustomerNumberDoesNotExist = 3,
    OldPasswordDoesNotMatchCurrentPassword = 4,
    NewPasswordIsSameAsOldPassword = 5,
    InvalidToken = 6,
    RefreshTokenExpired = 7
}

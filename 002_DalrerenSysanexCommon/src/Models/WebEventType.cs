/*
 * Backend event codes for account, login, API-key, sync-package, translation and job activity.
 * Every member is numbered explicitly and the values run without gaps from 10000 to 10034. They
 * never overlap ClientEventType, whose largest value is 1001, so the two kinds of event code stay
 * distinguishable by number alone.
 */
namespace Dalreren.Sysanex.Common.Models;

// Avoid changing the order of this enum if possible!
// Any webEvent enum value > 10000 has to be added in 'Constants.cs' in web-backend
public enum WebEventType
{
    UserRegistered                    = 10000,
    UserRegisteredConfirmed           = 10001,
    UserForgotPassword                = 10002,
    UserForgotPasswordConfirmed       = 10003,
    UserResetPassword                 = 10004,
    UserChangedPassword               = 10005,
    UserLogin                         = 10006,
    EmailSent                         = 10007,
    UserLoginFailed                   = 10008,
    UserRequiresTwoFactor             = 10009,
    UserIsLockedOut                   = 10010,
    UserDataAccess                    = 10011,
    ApiLogin                          = 10012,
    ApiLoginFailed                    = 10013,
    ApiKeyExpired                     = 10014,
    ApiKeyMissingRole                 = 10015,
    ApiKeyLogin                       = 10016,
    ApiKeyLoginFailed                 = 10017,
    ApiKeyNotFound                    = 10018,
    /// <summary>
    /// Sync-package events come in success and failure pairs for receiving, sending to storage and
    /// processing. The same success-then-failure pattern follows for translation requests.
    /// </summary>
    SyncPackageReceived               = 10019,
    SyncPackageReceivedFailed         = 10020,
    SyncPackageSentToStorage          = 10021,
    SyncPackageSendToStorageFailed    = 10022,
    SyncPackageProcessed              = 10023,
    SyncPackageProcessingFailed       = 10024,
    GoogleTranslationRequested        = 10025,
    GoogleTranslationFailed           = 10026,
    JobStarted                        = 10027,
    JobDone                           = 10028,
    JobFailed                         = 10029,
    UserRoleChanged                   = 10030,
    UserChangedSettings               = 10031,
    UserResentConfirmationEmail       = 10032,
    UserRequestedDeletion             = 10033,
    /// <summary>
    /// New members take the next number after 10034, because explicit values keep earlier codes
    /// stable only when members are appended.
    /// </summary>
    AccountNotFoundEmailSent          = 10034
}

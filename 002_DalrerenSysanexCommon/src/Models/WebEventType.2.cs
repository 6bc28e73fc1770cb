/*
 * Server event codes numbered explicitly and consecutively from 10000, above the client event
 * range. They cover user accounts, API login and keys, sync packages, translation requests, jobs
 * and settings.
 */
namespace Dalreren.Sysanex.Common.Models;

public enum WebEventType
{
    UserRegistered = 10000,
    UserRegisteredConfirmed = 10001,
    UserForgotPassword = 10002,
    UserForgotPasswordConfirmed = 10003,
    UserResetPassword = 10004,
    UserChangedPassword = 10005,
    UserLogin = 10006,
    EmailSent = 10007,
    UserLoginFailed = 10008,
    UserRequiresTwoFactor = 10009,
    UserIsLockedOut = 10010,
    UserDataAccess = 10011,
    ApiLogin = 10012,
    ApiLoginFailed = 10013,
    ApiKeyExpired = 10014,
    ApiKeyMissingRole = 10015,
    ApiKeyLogin = 10016,
    ApiKeyLoginFailed = 10017,
    ApiKeyNotFound = 10018,
    /// <summary>
    /// Sync package codes come in success and failure pairs for each stage: received, sent to
    /// storage and processed.
    /// </summary>
    SyncPackageReceived = 10019,
    SyncPackageReceivedFailed = 10020,
    SyncPackageSentToStorage = 10021,
    SyncPackageSendToStorageFailed = 10022,
    SyncPackageProcessed = 10023,
    SyncPackageProcessingFailed = 10024,
    GoogleTranslationRequested = 10025,
    GoogleTranslationFailed = 10026,
    JobStarted = 10027,
    JobDone = 10028,
    JobFailed = 10029,
    UserRoleChanged = 10030,
    UserChangedSettings = 10031,
    UserResentConfirmationEmail = 10032,
    /// <summary>
    /// Every value is explicit, so new codes continue after 10033 without renumbering existing
    /// ones.
    /// </summary>
    UserRequestedDeletion = 10033
}

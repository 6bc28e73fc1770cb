/*
 * Values 0 to 6 run from Connecting to Completed. Values 7 to 12 name an abort, failures and two
 * verification results.
 */
namespace Dalreren.Sysanex.Common.Models;

public enum FirmwareUploadState
{
    Connecting           = 0,
    Starting             = 1,
    EnablingDfuMode      = 2,
    Uploading            = 3,
    Validating           = 4,
    Disconnecting        = 5,
    Completed            = 6,
    Aborted              = 7,
    SignatureMismatch    = 8,
    OperationNotPermitted = 9,
    Failed               = 10,
    VerifiedCRC          = 11,
    VerifiedUpdate       = 12
}

namespace Dalreren.Sysanex.Common.Models;

/// <summary>
/// The states marked "ends here" are terminal. VerifiedCRC is not terminal, while VerifiedUpdate
/// is.
/// </summary>
public enum FirmwareUploadState
{
    Connecting,
    Starting,
    EnablingDfuMode,
    Uploading,
    Validating,
    Disconnecting,
    Completed, // ends here
    Aborted, // ends here
    SignatureMismatch, // ends here
    OperationNotPermitted, // ends here
    Failed, // ends here
    VerifiedCRC,
    VerifiedUpdate // ends here
}

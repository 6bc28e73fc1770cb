/*
 * Firmware upload failure codes, each source kept in its own numeric band so a code's origin can
 * be read from its range. Because NoError is 0, a default value of this type means no failure.
 */
namespace Dalreren.Sysanex.Common.Models;

public enum FirmwareUploadError
{
    /* Local errors */
    NoError                     = 0,
    /// <summary>
    /// Values 1 to 6 carry the Remote prefix but sit under the local heading. RemoteSuccess is a
    /// separate code from NoError.
    /// </summary>
    RemoteSuccess               = 1,
    RemoteInvalidState          = 2,
    RemoteNotSupported          = 3,
    RemoteDataExceedsLimit      = 4,
    RemoteCrcError              = 5,
    RemoteOperationFailed       = 6,
    /// <summary>
    /// File and init-packet problems start at 101, leaving a gap after the remote codes at 6.
    /// </summary>
    FileNotSpecified            = 101,
    FileInvalid                 = 102,
    ExtendedInitPacketRequired  = 103,
    InitPacketRequired          = 104,
    
    /* iOS errors(from bluetooth) */
    FailedToConnect             = 201,
    DeviceDisconnected          = 202,
    
    /* Android errors */
    ServiceDiscoveryFailed      = 301,
    DeviceNotSupported          = 302,
    ReadingVersionFailed        = 303,
    EnablingControlPointFailed  = 304,
    WritingCharacteristicFailed = 305,
    ReceivingNotificationFailed = 306,
    UnsupportedResponse         = 307,
    BytesLost                   = 308,
    
    /* Dalreren errors */
    PeripheralNotReady          = 400,
    BadPeripheralReply          = 401
}

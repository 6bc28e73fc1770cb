/*
 * Firmware upload error codes: 0 means no error, 1 to 6 are results carried from the remote side,
 * and the 1xx to 4xx ranges cover file, connection, service or characteristic, and peripheral
 * reply failures.
 */
namespace Dalreren.Sysanex.Common.Models;

public enum FirmwareUploadError
{
    NoError = 0,

    /// <summary>
    /// RemoteSuccess (1) is a separate value from NoError (0), so a success check has to account
    /// for both.
    /// </summary>
    RemoteSuccess = 1,
    RemoteInvalidState = 2,
    RemoteNotSupported = 3,
    RemoteDataExceedsLimit = 4,
    RemoteCrcError = 5,
    RemoteOperationFailed = 6,

    FileNotSpecified = 101,
    FileInvalid = 102,
    ExtendedInitPacketRequired = 103,
    InitPacketRequired = 104,
    FailedToConnect = 201,
    DeviceDisconnected = 202,
    ServiceDiscoveryFailed = 301,
    DeviceNotSupported = 302,
    ReadingVersionFailed = 303,
    EnablingControlPointFailed = 304,
    WritingCharacteristicFailed = 305,
    ReceivingNotificationFailed = 306,
    UnsupportedResponse = 307,
    BytesLost = 308,
    PeripheralNotReady = 400,
    BadPeripheralReply = 401
}

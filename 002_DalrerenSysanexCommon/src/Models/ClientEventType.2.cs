/*
 * Client event codes grouped by hundreds: 1xx peripheral, 2xx application, 3xx actions and
 * reports, 4xx firmware upload and 5xx UI and communication, followed by log, EULA, login and
 * version codes.
 */
namespace Dalreren.Sysanex.Common.Models;

public enum ClientEventType
{
    PeripheralDiscovered = 101,
    PeripheralConnected = 102,
    PeripheralDisconnected = 103,
    PeripheralStoredConfiguration = 104,
    PeripheralRestoredConfiguration = 105,
    ApplicationLaunched = 201,
    ApplicationTerminated = 202,
    /// <summary>
    /// Within a group the last digit follows one pattern: 1 started, 2 cancelled, 3 done with
    /// error, 4 done. Reports have no cancelled code, so 322 is unused.
    /// </summary>
    ActionStarted = 301,
    ActionCancelled = 302,
    ActionDoneWithError = 303,
    ActionDone = 304,
    ReportStarted = 321,
    ReportDoneWithError = 323,
    ReportDone = 324,
    FirmwareUploadStarted = 401,
    FirmwareUploadCancelled = 402,
    FirmwareUploadDoneWithError = 403,
    FirmwareUploadDone = 404,
    UI = 501,
    COMM = 502,
    Log = 666,
    EulaRead = 998,
    EulaAcknowledgement = 999,
    ServerLogin = 1000,
    AppVersion = 1001
}

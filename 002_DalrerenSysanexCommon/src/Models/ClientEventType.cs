namespace Dalreren.Sysanex.Common.Models;

/// <summary>
/// Codes are grouped by hundreds: 1xx peripheral, 2xx application, 3xx actions and reports, 4xx
/// firmware upload, 5xx UI and COMM.
/// </summary>
public enum ClientEventType
{
    PeripheralDiscovered        = 101,
    PeripheralConnected         = 102,
    PeripheralDisconnected      = 103,
    PeripheralStoredConfiguration  = 104,
    PeripheralRestoredConfiguration = 105,
    
    ApplicationLaunched         = 201,
    ApplicationTerminated       = 202,
    
    /// <summary>
    /// Within a group the last digit gives the outcome: 1 started, 2 cancelled, 3 done with error,
    /// 4 done.
    /// </summary>
    ActionStarted               = 301,
    ActionCancelled             = 302,
    ActionDoneWithError         = 303,
    ActionDone                  = 304,
    
    ReportStarted               = 321,
    ReportDoneWithError         = 323,
    ReportDone                  = 324,
    
    FirmwareUploadStarted       = 401,
    FirmwareUploadCancelled     = 402,
    FirmwareUploadDoneWithError = 403,
    FirmwareUploadDone          = 404,
    
    UI                          = 501,
    COMM                        = 502,
    
    Log                         = 666,
    /// <summary>
    /// License reading, Agreement ID.
    /// </summary>
    EulaRead                    = 998,
    /// <summary>
    /// License agreement accepting (now distributed), Agreement ID
    /// </summary>
    EulaAcknowledgement         = 999,
    /// <summary>
    /// OAuth authorization type, Client, OsId
    /// </summary>
    ServerLogin                 = 1000,
    /// <summary>
    /// Application Version, Operating System.
    /// </summary>
    AppVersion                  = 1001
}

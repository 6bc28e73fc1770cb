/*
 * Event data for a firmware upload sent in bulks: the peripheral, the current and total bulk
 * counts, the upload state and any error details. Only code in this assembly can set these values.
 */
using System;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models;

public class BulkUploadEventArgs : EventArgs
{
    public Peripheral Peripheral { get; internal set; }

    public int CurrentBulk { get; internal set; }
    public int TotalBulks  { get; internal set; }

    public FirmwareUploadState State    { get; internal set; }
    public FirmwareUploadError Error    { get; internal set; }
    public string              ErrorStr { get; internal set; }
    public Exception           Exception { get; internal set; }
}

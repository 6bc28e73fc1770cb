namespace Dalreren.Sysanex.Common.Adapters;

/// <summary>
/// The options decide whether bulk size and checksum problems stop a transfer or are only logged.
/// </summary>
public interface IPeripheralAdapterOptions
{
    /// <remarks>0: Checks bulk size mismatch and informs as warning in log. 1: Ignores bulk size mismatch and logs as information.</remarks>
    bool IgnoreBulkSizeMismatch { get; }
    
    /// <remarks>0: Checks bulk crc error and throws an exception on error. 1: Ignores bulk crc error notifies only as a warning.</remarks>
    bool IgnoreBulkCrcError { get; }
}

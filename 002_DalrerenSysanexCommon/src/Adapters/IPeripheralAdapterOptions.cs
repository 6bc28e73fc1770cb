/*
 * Two read-only flags for tolerating bulk transfer size mismatches and CRC errors.
 */
namespace Dalreren.Sysanex.Common.Adapters;

public interface IPeripheralAdapterOptions
{
    bool IgnoreBulkSizeMismatch { get; }
    bool IgnoreBulkCrcError { get; }
}

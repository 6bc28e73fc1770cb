/*
 * File access abstraction: existence check, stream read, cancellable async text write and cache
 * directory lookup.
 */
namespace Dalreren.Sysanex.Common.Brokers.Files;

public interface IFileBroker
{
    bool FileExists(string path);
    FileStream ReadFile(string path);
    Task WriteFileAsync(string path, string content, CancellationToken cancellationToken);
    string GetCacheDirectory();
}

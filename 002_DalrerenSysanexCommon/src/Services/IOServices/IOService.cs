/*
 * Forwards calls to System.IO's Path and File; GetPathSeperator yields the separator between
 * entries in a path list, not the directory separator. All members except CreateFileStream are
 * virtual.
 */
namespace Dalreren.Sysanex.Common.Services.IOServices;

public class IOService : IIOService
{
    public virtual char GetPathSeperator() => Path.PathSeparator;
    public virtual char GetDirectorySeparatorChar() => Path.DirectorySeparatorChar;
    public virtual byte[] ReadAllBytes(string path) => File.ReadAllBytes(path);
    public virtual string ReadAllText(string path) => File.ReadAllText(path);

    public virtual void WriteTextToFile(string path, string content) =>
        File.WriteAllText(path, content);

    public FileStream CreateFileStream(string filename) => File.Create(filename);
}

/*
 * File-system abstraction for creating streams, reading and writing text or bytes, and getting the
 * path and directory separator characters.
 */
namespace Dalreren.Sysanex.Common.Services.IOServices;

public interface IIOService
{
    FileStream CreateFileStream(string filename);

    void WriteTextToFile(string path, string content);

    byte[] ReadAllBytes(string path);

    string ReadAllText(string path);

    char GetPathSeperator();

    char GetDirectorySeparatorChar();
}

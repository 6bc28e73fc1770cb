/*
 * Abstracts creating a file stream, reading text and bytes, writing text, and getting the path and
 * directory separator characters.
 */
using System.IO;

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

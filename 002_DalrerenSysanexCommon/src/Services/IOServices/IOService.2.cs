/*
 * Wraps static System.IO path and file calls in instance methods, most of them virtual so a
 * subclass can replace them. Each method passes its arguments through unchanged.
 */
namespace Dalreren.Sysanex.Common.Services.IOServices
{
	public class IOService : IIOService
	{
		public virtual char GetPathSeperator()
		{
			// This is the separator between paths in a path list, not the directory separator.
			return Path.PathSeparator;
		}

		public virtual char GetDirectorySeparatorChar()
		{
			return Path.DirectorySeparatorChar;
		}

		public virtual byte[] ReadAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		public virtual string ReadAllText(string path)
		{
			return File.ReadAllText(path);
		}

		public virtual void WriteTextToFile(string path, string content)
		{
			File.WriteAllText(path, content);
		}

        public FileStream CreateFileStream(string filename)
        {
            return File.Create(filename);
        }
	}
}

using System;
using System.Reflection;

namespace Dalreren.Sysanex.Common.Utils;

public static class AssemblyExtensions
{
	/// <summary>
	/// Works in NET461
	/// </summary>
	/// <param name="assembly"></param>
	/// <param name="target"></param>
	/// <returns></returns>
	/// <exception cref="NotSupportedException"></exception>
	public static DateTime GetLinkerTime(this Assembly assembly, TimeZoneInfo target = null)
	{
		// Always throws on this platform, whatever the arguments.
		throw new NotSupportedException("Only implemented in NET461");
	}
}

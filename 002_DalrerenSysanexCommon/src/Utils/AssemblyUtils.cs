using System;
using System.IO;
using System.Reflection;

namespace Dalreren.Sysanex.Common.Utils;

public class AssemblyUtils
{
	/// <summary>
	/// Retrieves an embedded file string from within an assembly 
	/// </summary>
	/// <param name="assemblyContainingType">An type that is defined within the assembly to inspect</param>
	/// <param name="nameContains">A substring of the embedded resource</param>
	/// <returns>The content of the file or NULL</returns>
	public static string? FileResourceFromAssemblyWithTypeAsString(Type assemblyContainingType, string nameContains)
	{
		// The second comma-separated segment of the assembly-qualified name is used as the
		// assembly name to load.
		var asm = Assembly.Load(new AssemblyName(assemblyContainingType.AssemblyQualifiedName!.Split(',')[1]));
		
		string? fileName = null;
		foreach (var rsname in asm.GetManifestResourceNames())
		{
			// Case-insensitive substring match; the first matching resource in manifest order
			// wins, so a broad substring can pick an unintended resource.
			if (!rsname.ToLower().Contains(nameContains.ToLower()))
				continue;
			fileName = rsname;
			break;
		}

		if (fileName == null)
			return null;
		
		using var sr = asm.GetManifestResourceStream(fileName);
		using var reader = new StreamReader(sr!);
		return reader.ReadToEnd();
	}

}

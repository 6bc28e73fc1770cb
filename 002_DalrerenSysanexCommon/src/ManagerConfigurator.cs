using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Testing;

namespace Dalreren.Sysanex.Common;

public class ManagerConfigurator
{
	public ManagerConfigurator(IServiceCollection coll)
	{
		this.Services = coll;
	}

	public IServiceCollection Services
	{ get; private set; }

	/// <summary>
	/// Only concrete subclasses of TestBase are registered; each gets its own instance per scope.
	/// </summary>
	public void AddTestTypesFromAssemblyAsScoped(Assembly ass)
	{
		var types = ass.GetTypes();
		foreach (var type in types)
		{
			// Filter out abstract classes and interfaces
			if (type.IsSubclassOf(typeof(TestBase)) && !type.IsAbstract)
			{
				Services.AddScoped(type);
			}
		}
	}

	public Func<IServiceProvider?, BionicDbContext>? DbContextCreator { get; private set; }

	/// <summary>
	/// General microimplement
	/// </summary>
	public void UseDbContext()
	{
		UseDbContext<BionicDbContext>();
	}

	public void UseDbContext<T>() where T : BionicDbContext
	{
		// Resolves the context from the provider at call time and assumes the provider is
		// non-null; a null provider throws inside the creator.
		this.UseDbContext((s) => s!.GetService<T>()!);
	}

	/// <summary>
	/// Shortcut for setting DbContext creation
	/// </summary>
	/// <param name="dbContextCreator">A callback providing the IServiceProvider to call GetService -> Returns BionicDbContext</param>
	public void UseDbContext(Func<IServiceProvider?, BionicDbContext> dbContextCreator)
	{
		DbContextCreator = dbContextCreator;
	}

	/// <summary>
	/// Configures the constant provider to pick the values from a file
	/// </summary>
	/// <param name="file"></param>
	public void UseConstantsFromJsonFile(string file)
	{
		BionicConstants.ConfigureInstance(BionicConstantSource.JsonFile, file, null);
	}
	
	public void UseConstantsFromStream(Stream stream)
	{
		// The file name comes from GetTempFileName plus a suffix, so the created empty temp file
		// remains alongside the new one, and neither is deleted here.
		string tempFile = Path.GetTempFileName()+"_sysanex.json";
		
		using (var fos = File.Create(tempFile))
		{
			stream.CopyTo(fos);
		}
		// The caller's stream is closed here after copying, so it cannot be reused.
		stream.Close();
		
		BionicConstants.ConfigureInstance(BionicConstantSource.JsonFile, tempFile, null);
	}
	
	public void UseConstantsFromResource()
	{
		BionicConstants.ConfigureInstance(BionicConstantSource.Resource, null, null);
	}

	public bool HasImplementation(Type type)
	{
		return Services.Any(x => x.ServiceType == type);
	}
}

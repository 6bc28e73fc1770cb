using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Constants;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Testing;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
#nullable enable

namespace Dalreren.Sysanex.Common;

public class Manager
{
	/// <summary>
	/// Preferred hook for IServiceProvider so also after creations scoped services can be injected and used in this scenario
	/// </summary>
	/// <param name="serviceProvider"></param>
	internal void InternalConfigureWithServices(IServiceProvider serviceProvider)
	{
		ServiceProvider = serviceProvider;
	}

	internal void SetServiceProvider(IServiceProvider serviceProvider)
	{
		ServiceProvider = serviceProvider;
	}

	private IServiceProvider? ServiceProvider { get; set; }

#region Resolve classes

	/// <summary>
	/// Maps each exported type's full name to the assembly that defined it; a later LoadAssembly
	/// exporting the same name replaces the earlier entry.
	/// </summary>
	private readonly Dictionary<string,Assembly> loadedAssemblies = new();

	/// <summary>
	/// Tries Type.GetType first, then falls back to assemblies loaded through LoadAssembly. Needs a
	/// public parameterless constructor; every failure is logged and returns null instead of
	/// throwing.
	/// </summary>
	public object? Resolve(string stype)
	{
		try
		{
			var type = Type.GetType(stype);
			if (type==null)
				type = GetTypeFromLoadedAssemblies(stype);
			if (type != null)
				return Activator.CreateInstance(type);
			logger?.LogError("Unable to resolve type {type}",stype);
			return null;
		}
		catch(Exception ex)
		{
			logger?.LogError(ex,"Unable to resolve type {type}",stype);
			return null;
		}
	}
	
	/// <summary>
	/// Load errors are logged and swallowed, so a bad path leaves earlier registrations unchanged
	/// and the types simply fail to resolve later.
	/// </summary>
	public void LoadAssembly(string abs_sf)
	{
		try
		{
			var ass = Assembly.LoadFile(abs_sf);
			foreach (var type in ass.GetExportedTypes())
			{
				loadedAssemblies[type.FullName!] = ass;
			}
		}
		catch(Exception ex)
		{
			logger?.LogError(ex,"Unable to load assembly {ass}",abs_sf);
		}
	}

	private Type? GetTypeFromLoadedAssemblies(string sname)
	{
		// Lookup is by exact, case-sensitive full type name as recorded from GetExportedTypes.
		if(loadedAssemblies.TryGetValue(sname, out Assembly ass))
		{
			return ass.GetType(sname);
		}
		return null;
	}
	
	#endregion

	/// <summary>
	/// Typically a UserManager will provide implementation, and the UI thread should set this property
	/// </summary>
	public User? CurrentUser { get; set; }

	static readonly object syncRoot = new object(); // for double-lock singleton

	private static Manager? instance;

	public IConfigurationRoot Configuration { get; private set; } = null!;
	
	/// <summary>
	/// This is the current client, in an non-server context it should use GetCurrentAppClient extension method
	/// </summary>
	[JsonIgnore]
	public Client? CurrentClient { get
		{
			// Cached after the first non-null read; a null result, such as having no context
			// creator yet, is retried on the next access.
			if (currentClient_ == null)
			{
				using BionicDbContext? ctx = GetContext();
				currentClient_ = ctx?.Clients?.FirstOrDefault();
			}

			return currentClient_;
		}
	}

	private Client? currentClient_;

	Func<IServiceProvider?, BionicDbContext>? dbContextCreator;
	
	/// <summary>
	/// The singleton of the Bionic Manager
	/// </summary>
	public static Manager Instance
	{
		get
		{
			// Double-checked lock: the outer check skips locking once the instance exists, and the
			// inner check stops two threads from both creating one.
			if (instance == null)
			{
				lock (syncRoot)
				{
					if (instance == null)
						instance = new Manager();
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// Indicate if this project is a server implementation
	/// </summary>
	public bool IsServer { get; private set; }

	/// <summary>
	/// Configure with Configuration and/or external services, in case services is NULL it is created internally
	/// </summary>
	/// <param name="configRoot"></param>
	/// <param name="services"></param>
	public void Configure(IConfigurationRoot? configRoot, bool skipSeeding, IServiceCollection? services = null, Action<ManagerConfigurator>? action = null)
	{
		// The configurator callback runs before the creator is copied, so UseDbContext must be
		// called inside the action to take effect.
		Configuration = configRoot!;
		services ??= new ServiceCollection();

		ManagerConfigurator configurator = new(services);
		action?.Invoke(configurator);

		dbContextCreator = configurator.DbContextCreator;

		//Shared stuff
		services.AddTransient<ISysaNexStorageBroker>((s) => new SysaNexStorageBroker(GetContext()));

		// Seeding runs here, before any service provider is set, so a creator that relies on the
		// provider receives null at this point.
		if (!skipSeeding)
			InternalConfigureDbContext();
	}

	/// <summary>
	/// Returns the current db context
	/// </summary>
	public BionicDbContext? GetContext()
	{
		// Returns null when no creator was configured; callers own and dispose the returned
		// context.
		return dbContextCreator?.Invoke(ServiceProvider);
	}
	
	
#region Static event to avoid seeding

	internal void InternalConfigureDbContext()
	{
		BionicDbContext? ctx = null;
		try
		{
			ctx = GetContext();
			if (ctx != null)
			{
				// Runs the async create-and-seed on the thread pool and blocks until it ends, so
				// Configure returns only after seeding finishes or fails.
				Task.Run(async () =>
				{
					try
					{
						await ctx.Database.EnsureCreatedAsync();
						await ctx.SeedData();
					}
					catch (Exception ex)
					{
						logger?.LogError(ex, "Seeding");
					}
				}).Wait();
			}
		}
		catch(Exception ex)
		{
			logger?.LogError(ex,"Initiating the database system");
		}
	}

#endregion

	/// <summary>
	/// Unlike the library call of the same name, this logs and returns null when the service is
	/// missing or no provider is set.
	/// </summary>
	public T? GetRequiredService<T>() where T:class
	{
		try
		{
			return ServiceProvider!.GetRequiredService<T>();
		}
		catch (Exception ex)
		{
			logger?.LogError(ex, "Error getting required service {srv}", typeof(T).FullName);
			return null;
		}
	}
	
	/// <summary>
	/// Returns an DI service for the requested type
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public T? GetService<T>() where T:class
	{
		try
		{
			return ServiceProvider?.GetService<T>();
		}
		catch (Exception ex)
		{
			logger?.LogError(ex, "Error getting service {srv}", typeof(T).FullName);
			return null;
		}
	}

	public IEnumerable<T?>? GetServices<T>() where T:class
	{
		try
		{
			return ServiceProvider!.GetServices<T>();
		}
		catch (Exception ex)
		{
			logger?.LogError(ex, "Error getting services {srv}", typeof(T).FullName);
			return null;
		}
	}

	/// <summary>
	/// Resolved on every access, and null when no IMemoryCache is registered.
	/// </summary>
	public IMemoryCache? Cache => GetService<IMemoryCache>();

	static ILoggerFactory? loggerFactory = null;
	private readonly ILogger? logger;
	/// <summary>
	/// The factory set by SetLoggerFactory; until then one writing to the debug output.
	/// </summary>
	public ILoggerFactory LoggerFactory => loggerFactory ??= Microsoft.Extensions.Logging.LoggerFactory.Create(b => b.AddDebug());
	public static void SetLoggerFactory(ILoggerFactory factory)
	{
		loggerFactory = factory;
	}

}

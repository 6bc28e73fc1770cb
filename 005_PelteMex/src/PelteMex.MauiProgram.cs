/*
 * Builds the app's MAUI host, with an order that matters. AddConfiguration runs first: it loads
 * embedded JSON settings into the builder's configuration and the static Configuration property,
 * and copies AppConfig values into Preferences. AddLogging then sets up Serilog, the shared logger
 * factory and the memory cache. Next come Sentry, the Windows window setup, UI libraries, the
 * SQLite database with seeding, brokers, services and fonts. The Syncfusion license and the
 * seeding languages are read from configuration, so they depend on AddConfiguration having already
 * run.
 */
using System.Globalization;
using System.Reflection;
using CommunityToolkit.Maui;
using FFImageLoading.Maui;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Platform;
using Dalreren.Sysanex.Common.Extensions;
using Dalreren.Sysanex.Common.Maui.Extensions;
using Dalreren.Sysanex.Common.Maui.Models.Configurations;
using Dalreren.Sysanex.Common.Models;
using MiraTor.Db;
using PelteMex.Brokers.Activities;
using PelteMex.Brokers.LocalStorages;
using PelteMex.Brokers.Navigations;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Brokers.Storages;
using PelteMex.Services.ConfigurationServices;
using PelteMex.Services.Foundations.Authentications;
using PelteMex.Services.Foundations.Clients;
using PelteMex.Services.Foundations.CloudApis;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Services.Foundations.Peripherals;
using PelteMex.Services.Foundations.Users;
using PelteMex.Services.Views.Peripherals;
using PelteMex.Utils;
using Sentry.OpenTelemetry;
using Serilog;
using Syncfusion.Maui.Core.Hosting;

namespace PelteMex;

/// <summary>
/// The purpose of the code that is part of the PelteMex project, with the main goal of:
///
/// - Configuring the application, such as settings, bindings, dependency injections.
/// - Managing external packages.
/// - Retrieving configuration from appsettings.json and appsettings.development.json.
/// </summary>
public static class MauiProgram
{
    /// <summary>
    /// Created in AddLogging with the shared logger factory and registered as the singleton
    /// IMemoryCache instance, so every resolution gets this same object; it is null until
    /// AddLogging runs.
    /// </summary>
    private static IMemoryCache cache = null!;
    /// <summary>
    /// Set by AddConfiguration to the builder's configuration manager; the seeding delegates read
    /// it later, so it must be assigned before any database seeding runs.
    /// </summary>
    public static IConfigurationRoot Configuration { get; private set; } = null!;
    /// <summary>
    /// Always true, so AddConfiguration always loads appsettings.production.json as the
    /// host-specific layer.
    /// </summary>
    public static bool IsProduction => true;

    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();

        builder
            .AddConfiguration()
            .AddLogging();

        // CloudUrl must be an absolute URI or the Uri constructor throws. TranslationCutOffDate
        // must match the pattern exactly, including two fractional-second digits, or ParseExact
        // throws a FormatException. The same object is passed to both UseCommon and UseCommonMaui.
        var commonConfiguration = new CommonMauiConfiguration
        {
            App = "MiraTor",
            ApiBaseUrl = new Uri(AppSettings.Default.CloudUrl).ToString(),
            ApiV1 = true,
            TranslationCutOffDate = DateTime.ParseExact(
                AppSettings.Default.TranslationCutOffDate,
                "yyyy-MM-ddTHH:mm:ss.ff",
                CultureInfo.InvariantCulture),
            TranslationTag = AppSettings.Default.TranslationTag,
            DefaultResourceManager = Resources.Localization.Resources.ResourceManager
        };

        builder
            .UseMauiApp<App>()
            .UseSentry(options =>
            {
                options.Debug = false;
                options.UseOpenTelemetry();
                options.CacheDirectoryPath = FileSystem.CacheDirectory;
                // About a quarter of transactions are traced; ProfilesSampleRate 1.0 then profiles
                // every traced transaction.
                options.TracesSampleRate = 0.25;
                options.AutoSessionTracking = true;
                // Global mode keeps one scope for the whole process rather than per async flow, as
                // suited to a single-user client app.
                options.IsGlobalModeEnabled = true;
                options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                options.ProfilesSampleRate = 1.0f;
                options.IncludeTitleInBreadcrumbs = true;
                options.IncludeTextInBreadcrumbs = true;
                options.MaxBreadcrumbs = 1000;
                options.AttachScreenshot = true;
                options.DetectStartupTime = Sentry.StartupTimeDetectionMode.Fast;
                options.AttachStacktrace = true;
                options.Dsn = "https://public-key@sentry.example/0";

            })
            .UseMauiCommunityToolkit()
            .ConfigureLifecycleEvents(events =>
            {
                // Runs on Windows only, once per created window: it sizes and centres the window,
                // colours the title bar and intercepts closing to save results first.
                events.AddWindows(windowsLifecycleBuilder => windowsLifecycleBuilder.OnWindowCreated(window =>
                {
                    const int defaultWidth = 800;
                    const int defaultHeight = 1200;
                    var displayInfo = DeviceDisplay.MainDisplayInfo;

                    // Each dimension is capped at the default size. On a 1920x1080 display, width
                    // = 800 and height = 1080; x = 960 - 400 = 560 and y = 540 - 540 = 0, so the
                    // window is centred horizontally and fills the height.
                    var width = displayInfo.Width < defaultWidth ? (int)displayInfo.Width : defaultWidth;
                    var height = displayInfo.Height < defaultHeight ? (int)displayInfo.Height : defaultHeight;
                    var x = (int)(displayInfo.Width / 2 - width / 2);
                    var y = (int)(displayInfo.Height / 2 - height / 2);

                    var rect = new Windows.Graphics.RectInt32
                    {
                        Width = width,
                        Height = height,
                        X = x,
                        Y = y
                    };

                    window.ExtendsContentIntoTitleBar = false;

                    // The MAUI window must be turned into a native handle, then a WindowId, to
                    // obtain the WinUI AppWindow, which exposes MoveAndResize and TitleBar.
                    var nativeWindow = WinRT.Interop.WindowNative.GetWindowHandle(window);
                    var winuiAppWindow =
                        Microsoft.UI.Windowing.AppWindow.GetFromWindowId(
                            Microsoft.UI.Win32Interop.GetWindowIdFromWindow(nativeWindow));

                    // The rectangle values come from DeviceDisplay, which reports pixel sizes.
                    winuiAppWindow.MoveAndResize(rect);

                    // Apply custom title bar colors
                    var titleBar = winuiAppWindow.TitleBar;
                    // The 200 shade fills the bar and the 600 shade is used for buttons; on hover
                    // the two swap roles.
                    var backgroundColor = App.BionicDesignTokens.Primary200Color.ToWindowsColor();
                    var closeButtonBackgroundColor = App.BionicDesignTokens.Primary600Color.ToWindowsColor();
                    titleBar.BackgroundColor = backgroundColor;
                    titleBar.ButtonForegroundColor = closeButtonBackgroundColor;
                    titleBar.ButtonHoverForegroundColor = backgroundColor;
                    titleBar.ButtonHoverBackgroundColor = closeButtonBackgroundColor;
                    titleBar.ButtonPressedForegroundColor = closeButtonBackgroundColor;
                    titleBar.ButtonPressedBackgroundColor = closeButtonBackgroundColor;

                    // Closing does not wait for an async handler, so the first close is cancelled
                    // and the window is closed again once SaveResultsAsync has finished.
                    var closeAfterSave = false;
                    // Stops a second save from starting when the user clicks close again while
                    // SaveResultsAsync is still running; those extra closes are only cancelled.
                    var savingResults = false;
                    winuiAppWindow.Closing += async (s, e) =>
                    {
                        // Lets the Close call made after saving go through without being cancelled
                        // again.
                        if (closeAfterSave)
                        {
                            return;
                        }

                        // Must be set before the first await, because the Closing event reads
                        // Cancel as soon as the handler yields.
                        e.Cancel = true;
                        if (savingResults)
                        {
                            return;
                        }

                        savingResults = true;
                        try
                        {
                            await FieldUpdateTestGroup.Instance.SaveResultsAsync();
                        }
                        finally
                        {
                            // In finally so the window still closes if saving throws; the flag is
                            // raised before Close so the Closing event that Close raises passes
                            // straight through.
                            closeAfterSave = true;
                            window.Close();
                        }
                    };
                }));
            })
            .UseFFImageLoading()
            .ConfigureSyncfusionCore()
            .ConfigureSyncfusion()
            .ConfigureSyncfusion()
            .UseCommon(commonConfiguration)
            .UseCommonMaui(commonConfiguration)
            .AddBrokers()
            .AddServices()
            .ConfigureFonts(fonts =>
            {
                // The second argument is the alias that FontFamily values refer to; the italic
                // file is registered as OpenSansRegularItalic.
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Italic.ttf", "OpenSansRegularItalic");
                fonts.AddFont("OpenSans-Bold.ttf", "OpenSansBold");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("Outfit-Bold.ttf", "OutfitBold");
            });

        var app = builder.Build();

        // Called on app.Services, so it can only run after Build has created the service provider.
        app.Services.UseDalrerenSysanexCommon();

        return app;
    }

    /// <summary>
    /// Reads three embedded JSON files, base, host-specific and local, and throws
    /// InvalidOperationException if any of them is missing from the assembly.
    /// </summary>
    private static MauiAppBuilder AddConfiguration(this MauiAppBuilder mauiAppBuilder)
    {
        // Embedded resource names are prefixed with the root namespace, for example
        // PelteMex.appsettings.json.
        const string appSettingsPrefix = "PelteMex.";
        var assembly = Assembly.GetExecutingAssembly() ?? throw new InvalidOperationException("Assembly not found");
        // The stream is disposed when the method returns, after Build has already read it.
        using var appSettings = assembly.GetManifestResourceStream(appSettingsPrefix + "appsettings.json")
                                ?? throw new InvalidOperationException("appsettings.json not found");

        var appSettingsHost = IsProduction ? "appsettings.production.json" : "appsettings.development.json";
        using var appSettingsHostStream = assembly.GetManifestResourceStream(appSettingsPrefix + appSettingsHost)
                                          ?? throw new InvalidOperationException(appSettingsHost + " not found");

        using var appSettingsLocalStream = assembly.GetManifestResourceStream(appSettingsPrefix + "appsettings.local.json")
                                           ?? throw new InvalidOperationException("appsettings.local.json not found");

        // Later sources override earlier ones for the same key, so local settings beat host
        // settings, and host settings beat the base file.
        var config = new ConfigurationBuilder()
            .AddJsonStream(appSettings)
            .AddJsonStream(appSettingsHostStream)
            .AddJsonStream(appSettingsLocalStream)
            .Build();

        // Only direct children of AppConfig are copied. Values that parse as booleans, such as
        // "true" or "False", are stored as bool preferences and all others as strings. A section
        // that holds an array, such as SupportedResourceLanguages, has a null Value, fails
        // TryParse and reaches the string overload.
        foreach (var configSection in config.GetSection("AppConfig").GetChildren())
        {
            if (bool.TryParse(configSection.Value, out var keyValueBool))
            {
                Preferences.Set(configSection.Key, keyValueBool);
            }
            else
            {
                Preferences.Set(configSection.Key, configSection.Value);
            }
        }

        // Adds the built configuration to the builder's configuration, so IConfiguration resolved
        // from DI, the static Configuration property and ConfigureSyncfusion all see these keys.
        mauiAppBuilder.Configuration.AddConfiguration(config);

        Configuration = mauiAppBuilder.Configuration;

        return mauiAppBuilder;
    }

    private static MauiAppBuilder UseCommon(
        this MauiAppBuilder mauiAppBuilder,
        CommonMauiConfiguration configuration)
    {
        // The context is transient, so each resolution gets a new instance, while its options are
        // built once per scope by ConfigureDbContextOptions.
        mauiAppBuilder.Services.AddDbContext<AppDbContext>(
            ConfigureDbContextOptions,
            ServiceLifetime.Transient,
            ServiceLifetime.Scoped);

        mauiAppBuilder.Services.AddTransient<IStorageBroker, StorageBroker>();
        // Turns on the runtime feature switch for NullabilityInfoContext, which otherwise reports
        // it unsupported when the switch is off.
        AppContext.SetSwitch("System.Reflection.NullabilityInfoContext.IsSupported", true);

        mauiAppBuilder.Services.UseCommonDatabase(
            mauiAppBuilder.Configuration,
            isOpenTelemetryEnabled: false,
            (Dalreren.Sysanex.Common.ManagerConfigurator c) =>
            {
                // Lazy builds the options once, on first use, from the same
                // ConfigureDbContextOptions used for DI. Each factory call then creates a new
                // AppDbContext that shares these options.
                var lazyDbContextOptions = new Lazy<DbContextOptions<AppDbContext>>(
                    () =>
                    {
                        DbContextOptionsBuilder<AppDbContext> builder = new();
                        ConfigureDbContextOptions(builder);
                        return builder.Options;
                    });

                c.UseDbContext(
                    _ =>
                    {
                        return new AppDbContext(lazyDbContextOptions.Value);
                    });
            });

        mauiAppBuilder.Services.UseCommonServices(configuration);

        return mauiAppBuilder;
    }

    /// <summary>
    /// Shared by the DI registration and the lazy path. CreateDirectory does nothing if the folder
    /// already exists, so calling it on every options build is harmless. The sync and async seeding
    /// delegates repeat the same logic because EF Core calls whichever one matches the sync or
    /// async operation it is running.
    /// </summary>
    private static void ConfigureDbContextOptions(DbContextOptionsBuilder optionsBuilder)
    {
        Directory.CreateDirectory(AppSettings.DataBaseFolder);
        optionsBuilder.UseSqlite($"Data Source = {Path.Combine(AppSettings.DataBaseFolder, "MiraTor.db")}")
            .UseQueryTrackingBehavior(QueryTrackingBehavior.NoTrackingWithIdentityResolution)
            .UseAsyncSeeding(async (context, _, cancellationToken) =>
            {
                // Throws if the AppConfig:SupportedResourceLanguages array is absent, so seeding
                // requires that key in one of the JSON layers.
                var supportedResourceLanguages =
                    Configuration.GetSection("AppConfig:SupportedResourceLanguages")
                        .Get<List<string>>()
                    ?? throw new ArgumentException("SupportedResourceLanguages not found in appsettings.json");

                // new CultureInfo throws CultureNotFoundException for a name the platform does not
                // know, which aborts seeding.
                var supportedCultureInfos = supportedResourceLanguages.Select(langId => new CultureInfo(langId)).ToArray();

                // Ids are compared case-insensitively, so an existing "en-us" row matches the
                // culture "en-US".
                var existingLanguageNames =
                    await context.Set<Language>()
                        .Select(language => language.Id)
                        .ToHashSetAsync(StringComparer.OrdinalIgnoreCase, cancellationToken)
                        .ConfigureAwait(false);

                // Example: config lists en-US and de-DE and the table holds en-us, so only de-DE
                // is inserted. Duplicate config entries would both pass this filter.
                var languages = supportedCultureInfos
                    .Where(supportedCultureInfo => !existingLanguageNames.Contains(supportedCultureInfo.Name))
                    .Select(AsLanguage)
                    .ToArray();

                if (languages.Length != 0)
                {
                    await context.Set<Language>().AddRangeAsync(languages, cancellationToken)
                        .ConfigureAwait(false);
                }

                // Countries are seeded only when the table is completely empty; there is no
                // per-row merge as there is for languages.
                if (!await context.Set<Country>().AnyAsync(cancellationToken).ConfigureAwait(false))
                {
                    await context.Set<Country>().AddRangeAsync(Countries.All(), cancellationToken)
                        .ConfigureAwait(false);
                }

                // Saves every time seeding runs, even when nothing was added.
                await context.SaveChangesAsync(cancellationToken)
                    .ConfigureAwait(false);
            })
            .UseSeeding((context, _) =>
            {
                // Same steps as the async delegate above, using blocking EF Core calls.
                var supportedResourceLanguages =
                    Configuration.GetSection("AppConfig:SupportedResourceLanguages")
                        .Get<List<string>>()
                    ?? throw new ArgumentException("SupportedResourceLanguages not found in appsettings.json");

                var supportedCultureInfos = supportedResourceLanguages.Select(langId => new CultureInfo(langId)).ToArray();

                var existingLanguageNames = context.Set<Language>()
                    .Select(language => language.Id)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);

                var languages = supportedCultureInfos
                    .Where(supportedCultureInfo => !existingLanguageNames.Contains(supportedCultureInfo.Name))
                    .Select(AsLanguage)
                    .ToArray();

                if (languages.Length != 0)
                {
                    context.Set<Language>().AddRange(languages);
                }

                if (!context.Set<Country>().Any())
                {
                    context.Set<Country>().AddRange(Countries.All());
                }

                context.SaveChanges();
            });
    }

    /// <summary>
    /// Maps a culture to a Language row. For de-DE this gives Id "de-DE", the native and English
    /// display names from the culture, and TwoLetterISOLanguageName "de".
    /// </summary>
    private static Func<CultureInfo, Language> AsLanguage =>
        cultureInfo => new Language
        {
            Id = cultureInfo.Name,
            NativeName = cultureInfo.NativeName,
            Name = cultureInfo.EnglishName,
            TwoLetterISOLanguageName = cultureInfo.TwoLetterISOLanguageName
        };

    /// <summary>
    /// All brokers are transient, so each consumer gets its own instance.
    /// </summary>
    private static MauiAppBuilder AddBrokers(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.Services.AddTransient<IActivityBroker, ActivityBroker>();
        mauiAppBuilder.Services.AddTransient<Brokers.EventMessages.IEventMessageBroker, Brokers.EventMessages.EventMessageBroker>();
        mauiAppBuilder.Services.AddTransient<ILocalStorageBroker, LocalStorageBroker>();
        mauiAppBuilder.Services.AddTransient<INavigationBroker, NavigationBroker>();
        mauiAppBuilder.Services.AddTransient<IPeripheralAdapterBroker, PeripheralAdapterBroker>();

        return mauiAppBuilder;
    }

    private static MauiAppBuilder AddServices(this MauiAppBuilder mauiAppBuilder)
    {
        // ConfigurationService is the only singleton here; every other service is created anew per
        // resolution.
        mauiAppBuilder.Services.AddSingleton<IConfigurationService, ConfigurationService>();
        mauiAppBuilder.Services.AddTransient<IAuthenticationService, AuthenticationService>();
        mauiAppBuilder.Services.AddTransient<IClientService, ClientService>();
        mauiAppBuilder.Services.AddTransient<ICloudApiService, CloudApiService>();
        mauiAppBuilder.Services.AddTransient<ILocalizationService, LocalizationService>();
        mauiAppBuilder.Services.AddTransient<IPeripheralService, PeripheralService>();
        mauiAppBuilder.Services.AddTransient<IUserService, UserService>();
        mauiAppBuilder.Services.AddTransient<IPeripheralViewService, PeripheralViewService>();
        // Overwrites any stored value on every start, so the adapter preference is always
        // BleWinAdapter after launch.
        Preferences.Default.Set<string>("IPeripheralAdapter", "BleWinAdapter");

        return mauiAppBuilder;
    }

    private static MauiAppBuilder AddLogging(this MauiAppBuilder builder)
    {
        // Writes to one unrolled file capped at 1_073_741_824 bytes (2^30). With
        // rollOnFileSizeLimit false, no new file is started when the cap is reached. Microsoft
        // sources log at Warning or above, everything else at Debug or above.
        Log.Logger = new LoggerConfiguration()
            .Enrich.FromLogContext()
            .WriteTo.File(
                path: AppSettings.LogFilePath,
                fileSizeLimitBytes: 1_073_741_824 /* 1GB */,
                rollingInterval: RollingInterval.Infinite,
                retainedFileCountLimit: 31,
                outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                rollOnFileSizeLimit: false)
            .WriteTo.Debug(
                restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}")
            .MinimumLevel.Override("Microsoft", Serilog.Events.LogEventLevel.Warning)
            .MinimumLevel.Debug()
            .CreateLogger();

        // A separate factory, filtered to EF Core warnings, feeds Serilog to the common Manager
        // and the memory cache, which are outside the host's logging.
        var loggerFactory = LoggerFactory.Create(loggingBuilder =>
        {
            loggingBuilder
                .AddFilter("Microsoft.EntityFrameworkCore", LogLevel.Warning) // Filter EF Core logs
                .AddSerilog(Log.Logger);
        });

        Dalreren.Sysanex.Common.Manager.SetLoggerFactory(loggerFactory);

        cache = new MemoryCache(
            new MemoryCacheOptions(),
            loggerFactory);

        builder.Services.AddSingleton<IMemoryCache>(cache);

        // ClearProviders removes MAUI's default providers, so host logging goes only to Serilog.
        // AddSerilog without arguments uses the static Log.Logger configured above.
        builder.Logging
            .AddFilter("Microsoft.EntityFrameworkCore", LogLevel.Warning) // Filter EF Core logs
            .ClearProviders()
            .AddSerilog();

        return builder;
    }

    /// <summary>
    /// Reads SyncfusionConfig:License from the builder's configuration, so it needs
    /// AddConfiguration to have run first; it throws if the key is missing.
    /// </summary>
    private static MauiAppBuilder ConfigureSyncfusion(this MauiAppBuilder builder)
    {
        var license = builder.Configuration.GetSection("SyncfusionConfig").GetValue<string>("License")
                      ?? throw new InvalidOperationException("Missing SyncfusionConfig::License");
        Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(license);

        return builder;
    }
}

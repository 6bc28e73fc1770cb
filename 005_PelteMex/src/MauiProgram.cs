/*
 * Builds the application host: configuration is loaded first, then Serilog logging, then Sentry,
 * Windows window handling, the SQLite database, brokers and services, and finally the built
 * service provider is handed to UseDalrerenSysanexCommon. The static Configuration property is set
 * by AddConfiguration and read later by the database seeding callbacks, so configuration must be
 * loaded before any context seeds. Database options come from ConfigureDbContextOptions in two
 * places: the container registration and the lazily built options passed to UseCommonMaui. Each
 * DbContext opens the same file under AppSettings.DataBaseFolder.
 */
using System.Globalization;
using System.Reflection;

using CommunityToolkit.Maui;

using FFImageLoading.Maui;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using Microsoft.UI;
using Microsoft.UI.Windowing;

using MiraTor.Db;

using PelteMex.Brokers.Activities;
using PelteMex.Brokers.EventMessages;
using PelteMex.Brokers.LocalStorages;
using PelteMex.Brokers.Navigations;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Brokers.Storages;
using PelteMex.Resources.Localization;
using PelteMex.Services.ConfigurationServices;
using PelteMex.Services.Foundations.Authentications;
using PelteMex.Services.Foundations.Clients;
using PelteMex.Services.Foundations.CloudApis;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Services.Foundations.Peripherals;
using PelteMex.Services.Foundations.Users;
using PelteMex.Services.Views.Peripherals;

using Dalreren.Sysanex.Common;
using Dalreren.Sysanex.Common.Extensions;
using Dalreren.Sysanex.Common.Maui.Extensions;
using Dalreren.Sysanex.Common.Maui.Models.Configurations;
using Dalreren.Sysanex.Common.Models;

using PelteMex.Utils;

using Sentry;
using Sentry.Maui;
using Sentry.OpenTelemetry;

using Serilog;
using Serilog.Events;

using Syncfusion.Maui.Toolkit.Hosting;

using Windows.Graphics;

using WinRT.Interop;

using Color = Microsoft.Maui.Graphics.Color;

namespace PelteMex
{
    public static class MauiProgram
    {
        /// <summary>
        /// Set in AddLogging and registered there as the container's single IMemoryCache instance.
        /// </summary>
        private static IMemoryCache cache = null;

        /// <summary>
        /// Handed to UseCommonMaui. Every context this configurator creates reuses one options
        /// object, built on first use.
        /// </summary>
        private static readonly Action<ManagerConfigurator> managerConfig = configurator =>
        {
           // The options are built only when the first context is requested.
           // ConfigureDbContextOptions, including its folder creation, therefore runs once, at
           // that point. Lazy without a mode argument is thread-safe, so concurrent first requests
           // still build the options only once.
           Lazy<DbContextOptions<AppDbContext>> lazyDbContextOptions = new Lazy<DbContextOptions<AppDbContext>>(() =>
           {
               DbContextOptionsBuilder<AppDbContext> optionsBuilder = new DbContextOptionsBuilder<AppDbContext>();
               ConfigureDbContextOptions(optionsBuilder);
               return optionsBuilder.Options;
           });
            // The argument passed to this factory is ignored; each call returns a fresh
            // AppDbContext over the shared options.
            configurator.UseDbContext(_ => new AppDbContext(lazyDbContextOptions.Value));
        };

        /// <summary>
        /// Holds the builder's configuration manager once AddConfiguration has run; it is null
        /// before that.
        /// </summary>
        public static IConfigurationRoot Configuration { get; private set; }

        /// <summary>
        /// Selects which embedded settings file AddConfiguration layers over the base one; as it
        /// returns true, the production file is used.
        /// </summary>
        public static bool IsProduction => true;

        /// <summary>
        /// Startup order matters: AddConfiguration must come before AppSettings values and seeding
        /// are read, and AddLogging must come before the logger factory is needed by Manager and
        /// the memory cache.
        /// </summary>
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();

            // Runs before the rest of the chain so that Configuration and the Preferences copied
            // from AppConfig exist for everything registered after it.
            builder
                .AddConfiguration()
                .AddLogging();

            // The API URL goes through Uri, so an invalid or relative value throws
            // UriFormatException at startup. ParseExact requires the cut-off date to match the
            // pattern exactly, including two fractional-second digits, otherwise it throws
            // FormatException.
            CommonMauiConfiguration commonMauiConfiguration = new ()
            {
                App = "MiraTor",
                ApiBaseUrl = new Uri(AppSettings.Default.CloudUrl).ToString(),
                TranslationCutOffDate = DateTime.ParseExact(AppSettings.Default.TranslationCutOffDate, "yyyy-MM-ddTHH:mm:ss.ff", CultureInfo.InvariantCulture),
                TranslationTag = AppSettings.Default.TranslationTag,
                DefaultResourceManager = Resources.Localization.Resources.ResourceManager
            };

            builder.UseMauiApp<App>()
                .UseSentry(options =>
                {
                    options.Dsn = "https://examplePublicKey@sentry.example/0";
                    options.Debug = false;
                    options.UseOpenTelemetry();
                    options.CacheDirectoryPath = FileSystem.CacheDirectory;
                    // Sentry traces one in four transactions, and ProfilesSampleRate 1.0 profiles
                    // every transaction that is traced.
                    options.TracesSampleRate = 0.25; // Adjust the sampling rate based on your needs
                    options.AutoSessionTracking = true;
                    options.IsGlobalModeEnabled = true;
                    options.StackTraceMode = StackTraceMode.Enhanced;
                    options.ProfilesSampleRate = 1.0;
                    options.IncludeTitleInBreadcrumbs = true;
                    options.IncludeTextInBreadcrumbs = true;
                    options.MaxBreadcrumbs = 1000;
                    options.AttachScreenshot = true;
                    options.DetectStartupTime = StartupTimeDetectionMode.Fast;
                    options.AttachStacktrace = true;
                })
                .UseMauiCommunityToolkit()
                .ConfigureLifecycleEvents(events =>
                {
                    events.AddWindows(windowsLifecycleBuilder =>
                    {
                        windowsLifecycleBuilder.OnWindowCreated(window =>
                        {
                            // Example: on a 1920×1080 display the width caps at 800 and the height
                            // stays 1080 (below 1200). X is 960 − 400 = 560 and Y is 540 − 540 =
                            // 0, so the window is centred horizontally and fills the height.
                            var displayInformation = DeviceDisplay.MainDisplayInfo;
                            var windowWidth = displayInformation.Width >= 800 ? 800 : (int)displayInformation.Width;
                            var windowHeight = displayInformation.Height >= 1200 ? 1200 : (int)displayInformation.Height;
                            var windowX = (int)(displayInformation.Width / 2 - windowWidth / 2);
                            var windowY = (int)(displayInformation.Height / 2 - windowHeight / 2);
                            var windowRectangle = new RectInt32 { Width = windowWidth, Height = windowHeight, X = windowX, Y = windowY };

                            window.ExtendsContentIntoTitleBar = false;
                            // WinUI Window → native handle → WindowId → AppWindow; only AppWindow
                            // exposes MoveAndResize and the TitleBar colours.
                            var handleRef = WindowNative.GetWindowHandle(window);
                            var windowId = Win32Interop.GetWindowIdFromWindow(handleRef);
                            var appWindow = AppWindow.GetFromWindowId(windowId);

                            appWindow.MoveAndResize(windowRectangle);

                            var titleBar = appWindow.TitleBar;

                            // Set titlebar colors
                            var primaryWindowsColor = ((Color)App.Current.Resources["Primary200"]).ToWindowsColor();
                            // The casts throw if either resource key is missing or does not hold a
                            // Color.
                            var buttonPressedColor = ((Color)App.Current.Resources["Primary600"]).ToWindowsColor();

                            titleBar.BackgroundColor = primaryWindowsColor;
                            titleBar.ButtonForegroundColor = buttonPressedColor;
                            titleBar.ButtonHoverForegroundColor = primaryWindowsColor;
                            titleBar.ButtonHoverBackgroundColor = buttonPressedColor;
                            titleBar.ButtonPressedForegroundColor = buttonPressedColor;
                            titleBar.ButtonPressedBackgroundColor = buttonPressedColor;

                            // Save the results of the FieldUpdateTestGroup when the window is closing
                            var resultsSaved = false;
                            var savingResults = false;
                            // The first close is cancelled while results are saved. Further close
                            // attempts during the save are also cancelled and ignored. When the
                            // save finishes, the finally block marks the results as saved and
                            // calls Close again. That second Closing event passes through without
                            // cancelling. Because the close happens in finally, the window still
                            // closes if SaveResultsAsync throws.
                            appWindow.Closing += async (s, e) =>
                            {
                                if (resultsSaved)
                                {
                                    return;
                                }

                                // Cancel must be set before the first await; once the handler
                                // yields, the close has already been decided.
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
                                    resultsSaved = true;
                                    window.Close();
                                }
                            };
                        });
                    });
                })
                .UseFFImageLoading()
                .ConfigureSyncfusionToolkit()
                .ConfigureDatabase()
                .UseCommonMaui(commonMauiConfiguration, managerConfig)
                .ConfigureCommonMauiFonts()
                .AddBrokers()
                .AddServices()
                .ConfigureFonts((fonts) =>
                {
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Italic.ttf", "OpenSansRegularItalic");
                    fonts.AddFont("OpenSans-Bold.ttf", "OpenSansBold");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                    fonts.AddFont("Outfit-Bold.ttf", "OutfitBold");
                });

            // UseDalrerenSysanexCommon receives the built service provider, so it runs after every
            // registration above.
            var mauiApp = builder.Build();

            mauiApp.Services.UseDalrerenSysanexCommon();

            return mauiApp;
        }

        /// <summary>
        /// Reads the embedded files named "PelteMex.appsettings.json" and then
        /// "PelteMex.appsettings.production.json". Keys in the second file override matching keys
        /// in the first. Either file missing throws InvalidOperationException.
        /// </summary>
        private static MauiAppBuilder AddConfiguration(this MauiAppBuilder mauiAppBuilder)
        {
            var baseResourceName = $"{nameof(PelteMex)}.";
            var assembly = Assembly.GetExecutingAssembly() ?? throw new InvalidOperationException("Assembly not found");

            using var baseAppSettings = assembly.GetManifestResourceStream($"{baseResourceName}appsettings.json") ?? throw new InvalidOperationException("appsettings.json not found");
            var appSettingsJson = IsProduction ? "appsettings.production.json" : "appsettings.development.json";

            using var environmentAppSettings = assembly.GetManifestResourceStream(baseResourceName + appSettingsJson) ?? throw new InvalidOperationException(appSettingsJson + " not found");

            // Build reads both streams while they are still open; the using declarations dispose
            // them only when the method returns.
            var configurationBuilder = new ConfigurationBuilder()
                .AddJsonStream(baseAppSettings)
                .AddJsonStream(environmentAppSettings);

            var configuration = configurationBuilder.Build();

            // Each direct child of AppConfig is copied into Preferences, overwriting stored values
            // on every start. Example: "true" or "False" are saved as bools, while "1" or "yes"
            // are saved as strings.
            foreach (var item in configuration.GetSection("AppConfig").GetChildren())
            {
                if (Boolean.TryParse(item.Value, out var value))
                {
                    Preferences.Default.Set(item.Key, value);
                    continue;
                }
                Preferences.Default.Set(item.Key, item.Value);
            }

            // The loaded configuration is added to the builder's configuration. The static
            // property then points at the builder's manager, so later sources added to the builder
            // are visible through it too.
            mauiAppBuilder.Configuration.AddConfiguration(configuration);
            Configuration = mauiAppBuilder.Configuration;

            return mauiAppBuilder;
        }

        /// <summary>
        /// Registers AppDbContext and StorageBroker as transient, so every resolution gets its own
        /// context and its own broker.
        /// </summary>
        private static MauiAppBuilder ConfigureDatabase(this MauiAppBuilder mauiAppBuilder)
        {
            mauiAppBuilder.Services.AddDbContext<AppDbContext>(ConfigureDbContextOptions, ServiceLifetime.Transient);
            mauiAppBuilder.Services.AddTransient<IStorageBroker, StorageBroker>();
            // Turns on the runtime feature switch of this name so that NullabilityInfoContext can
            // be used.
            AppContext.SetSwitch("System.Reflection.NullabilityInfoContext.IsSupported", true);

            return mauiAppBuilder;
        }

        /// <summary>
        /// Shared by the container registration and managerConfig, so both kinds of context use one
        /// database file and the same seeding.
        /// </summary>
        private static void ConfigureDbContextOptions(DbContextOptionsBuilder optionsBuilder)
        {
            // Creating the folder is a no-op if it already exists; SQLite cannot create the file
            // if its folder is missing.
            Directory.CreateDirectory(AppSettings.DataBaseFolder);

            // Queries return untracked entities, but rows with the same key within one query come
            // back as the same instance. EF Core calls the async seeder from async EnsureCreated
            // or Migrate calls and the sync seeder from sync calls, so the two bodies do the same
            // work.
            optionsBuilder
                .UseSqlite(
                    connectionString: "Data Source = " + Path.Combine(AppSettings.DataBaseFolder, "MiraTor.db"),
                    sqliteOptionsAction: null)
                .UseQueryTrackingBehavior(QueryTrackingBehavior.NoTrackingWithIdentityResolution)
                .UseAsyncSeeding(async (context, _, cancellationToken) =>
                {
                    // Throws if the AppConfig:SupportedResourceLanguages list is missing. Any
                    // entry that is not a valid culture name makes new CultureInfo throw
                    // CultureNotFoundException.
                    var supportedResourceLanguages = Configuration.GetSection("AppConfig:SupportedResourceLanguages").Get<List<string>>()
                        ?? throw new ArgumentException("SupportedResourceLanguages not found in appsettings.json");

                    var supportedCultureInfos = supportedResourceLanguages.Select(langId => new CultureInfo(langId)).ToArray();

                    // Existing language Ids are compared case-insensitively. For example, a stored
                    // "EN-us" counts as already present for the culture name "en-US", so it is not
                    // added twice.
                    var existingLanguageNames = await context.Set<Language>().Select(language => language.Id).ToHashSetAsync(StringComparer.OrdinalIgnoreCase, cancellationToken).ConfigureAwait(false);
                    var newLanguages = supportedCultureInfos.Where(supportedCultureInfo => !existingLanguageNames.Contains(supportedCultureInfo.Name)).Select(AsLanguage).ToArray();

                    if (newLanguages.Length is not 0)
                    {
                        await context.Set<Language>().AddRangeAsync(newLanguages, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                    }

                    // Countries are seeded only when the table is empty. Once any country exists,
                    // Countries.All() is never merged in again.
                    var anyCountries = await context.Set<Country>().AnyAsync(cancellationToken).ConfigureAwait(false);

                    if (!anyCountries)
                    {
                        await context.Set<Country>().AddRangeAsync(Countries.All(), cancellationToken).ConfigureAwait(false);
                    }

                    // One save commits both the new languages and the countries; if nothing was
                    // added, it saves nothing.
                    await context.SaveChangesAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                })
                .UseSeeding((context, _) =>
                {
                    // Same rules as the async seeder above: a missing list throws, languages are
                    // added by case-insensitive name, and countries are added only into an empty
                    // table.
                    var supportedResourceLanguages = Configuration.GetSection("AppConfig:SupportedResourceLanguages").Get<List<string>>()
                        ?? throw new ArgumentException("SupportedResourceLanguages not found in appsettings.json");

                    var supportedCultureInfos = supportedResourceLanguages.Select(langId => new CultureInfo(langId)).ToArray();

                    var existingLanguageNames = context.Set<Language>().Select(language => language.Id).ToHashSet(StringComparer.OrdinalIgnoreCase);
                    var newLanguages = supportedCultureInfos.Where(supportedCultureInfo => !existingLanguageNames.Contains(supportedCultureInfo.Name)).Select(AsLanguage).ToArray();

                    if (newLanguages.Length is not 0)
                    {
                        context.Set<Language>().AddRange(newLanguages);
                    }

                    if (!context.Set<Country>().Any())
                    {
                        context.Set<Country>().AddRange(Countries.All());
                    }

                    context.SaveChanges();
                });
        }

        /// <summary>
        /// Maps a culture to a Language row keyed by its culture name. For example, "de-DE" gives
        /// Id "de-DE", the English name "German (Germany)" and "de" as the two-letter name.
        /// </summary>
        private static Func<CultureInfo, Language> AsLanguage => cultureInfo => new Language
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
            mauiAppBuilder.Services.AddTransient<IEventMessageBroker, EventMessageBroker>();
            mauiAppBuilder.Services.AddTransient<ILocalStorageBroker, LocalStorageBroker>();
            mauiAppBuilder.Services.AddTransient<INavigationBroker, NavigationBroker>();
            mauiAppBuilder.Services.AddTransient<IPeripheralAdapterBroker, PeripheralAdapterBroker>();

            return mauiAppBuilder;
        }

        private static MauiAppBuilder AddServices(this MauiAppBuilder mauiAppBuilder)
        {
            // Only the configuration service is a singleton; all other services are created per
            // resolution.
            mauiAppBuilder.Services.AddSingleton<IConfigurationService, ConfigurationService>();
            mauiAppBuilder.Services.AddTransient<IAuthenticationService, AuthenticationService>();
            mauiAppBuilder.Services.AddTransient<IClientService, ClientService>();
            mauiAppBuilder.Services.AddTransient<ICloudApiService, CloudApiService>();
            mauiAppBuilder.Services.AddTransient<ILocalizationService, LocalizationService>();
            mauiAppBuilder.Services.AddTransient<IPeripheralService, PeripheralService>();
            mauiAppBuilder.Services.AddTransient<IUserService, UserService>();
            mauiAppBuilder.Services.AddTransient<IPeripheralViewService, PeripheralViewService>();
            // Overwrites any stored value for this key on every start.
            Preferences.Default.Set<string>("IPeripheralAdapter", "BleWinAdapter");

            return mauiAppBuilder;
        }

        /// <summary>
        /// Serilog's minimum level is Debug, so Verbose events never reach either sink despite the
        /// sinks' Verbose limits. Events from Microsoft sources are kept only at Warning and above.
        /// The log file is capped at 1 GB (1,073,741,824 bytes).
        /// </summary>
        private static MauiAppBuilder AddLogging(this MauiAppBuilder builder)
        {
            LoggerConfiguration loggerConfiguration = new LoggerConfiguration()
                .Enrich.FromLogContext()
                .WriteTo
                .File(AppSettings.LogFilePath
                    , restrictedToMinimumLevel: LogEventLevel.Verbose
                    , outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}"
                    , fileSizeLimitBytes: 1 * 1024 * 1024 * 1024 // 1GB
                   )
                .WriteTo
                .Debug(
                    restrictedToMinimumLevel: LogEventLevel.Verbose
                    , outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}"
                   )
                .MinimumLevel.Override("Microsoft", LogEventLevel.Warning)
                .MinimumLevel.Debug();

            // Sets the static Log.Logger; the AddSerilog call without arguments at the end of this
            // method writes to this same logger.
            Log.Logger = loggerConfiguration.CreateLogger();

            // This separate factory feeds Manager and the memory cache; it shares the Serilog
            // logger but drops EF Core messages below Warning.
            var loggerFactory = LoggerFactory.Create(loggingBuilder =>
             {
                 loggingBuilder
                   .AddFilter("Microsoft.EntityFrameworkCore", LogLevel.Warning)
                   .AddSerilog(Log.Logger);
             });

            Manager.SetLoggerFactory(loggerFactory);
            cache = new MemoryCache(new MemoryCacheOptions(), loggerFactory);

            // Registers the same instance held in the static field, so the container and this
            // class share one cache.
            builder.Services.AddSingleton(cache);

            // Clearing providers first leaves Serilog as the only logging provider for the host's
            // loggers.
            builder.Logging
               .ClearProviders()
               .AddFilter("Microsoft.EntityFrameworkCore", LogLevel.Warning)
               .AddSerilog();

            return builder;
        }
    }
}

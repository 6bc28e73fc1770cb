// Stand-in for the platform's part of a MAUI app (MAUI has no Linux platform): the UI thread's dispatcher,
// the Essentials implementations that MAUI leaves to each platform, and a headless window handler.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace ConsoleHost;

/// <summary>One thread that runs everything dispatched to the UI, in order.</summary>
public sealed class UiThread : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;
    int busy;

    public UiThread()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    public Action<Exception>? OnError { get; set; }

    void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
        foreach (var action in queue.GetConsumingEnumerable())
        {
            try { action(); }
            catch (Exception exception) { OnError?.Invoke(exception); }
            finally { Interlocked.Decrement(ref busy); }
        }
    }

    public bool IsIdle => Volatile.Read(ref busy) == 0;
    public bool IsDispatchRequired => Thread.CurrentThread != thread;
    public bool Dispatch(Action action) { Interlocked.Increment(ref busy); queue.Add(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Dispatch(action)); return true; }
    public IDispatcherTimer CreateTimer() => new UiTimer(this);
    public IDispatcher? GetForCurrentThread() => this;

    /// <summary>Runs the function on the UI thread and waits for its task.</summary>
    public T Run<T>(Func<Task<T>> function)
    {
        var done = new TaskCompletionSource<T>();
        Dispatch(async () =>
        {
            try { done.SetResult(await function()); }
            catch (Exception exception) { done.SetException(exception); }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Run(Action action) => Run<bool>(() => { action(); return Task.FromResult(true); });

    sealed class UiSynchronizationContext(UiThread ui) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => ui.Dispatch(() => d(state));
        public override void Send(SendOrPostCallback d, object? state)
        {
            if (!ui.IsDispatchRequired) d(state); else ui.Run(() => d(state));
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class UiTimer(UiThread ui) : IDispatcherTimer
    {
        CancellationTokenSource? running;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => running != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            var cts = running = new CancellationTokenSource();
            _ = Task.Run(async () =>
            {
                do
                {
                    try { await Task.Delay(Interval, cts.Token); } catch (OperationCanceledException) { return; }
                    ui.Dispatch(() => { if (!cts.IsCancellationRequested) Tick?.Invoke(this, EventArgs.Empty); });
                } while (IsRepeating && !cts.IsCancellationRequested);
                running = null;
            });
        }

        public void Stop() { running?.Cancel(); running = null; }
    }
}

/// <summary>Animation frames on the UI thread, as the platform's ticker gives them (MAUI's own fires on a timer thread).</summary>
sealed class UiTicker : Microsoft.Maui.Animations.ITicker
{
    readonly IDispatcherTimer timer;
    public UiTicker(UiThread ui) { timer = ui.CreateTimer(); timer.Tick += (_, _) => Fire?.Invoke(); }
    public Action? Fire { get; set; }
    public bool IsRunning => timer.IsRunning;
    public int MaxFps { get; set; } = 60;
    public bool SystemEnabled => true;

    public void Start()
    {
        timer.Interval = TimeSpan.FromSeconds(1.0 / MaxFps);
        timer.Start();
    }

    public void Stop() => timer.Stop();
}

/// <summary>The app's services, with the animation manager driven by the UI thread's ticker.</summary>
sealed class HostServices(IServiceProvider services, UiThread ui) : IServiceProvider
{
    readonly Microsoft.Maui.Animations.IAnimationManager animations = new Microsoft.Maui.Animations.AnimationManager(new UiTicker(ui));
    public object? GetService(Type serviceType) => serviceType == typeof(Microsoft.Maui.Animations.IAnimationManager) ? animations : services.GetService(serviceType);
}

/// <summary>Key-value files under the host's data folder: Preferences and SecureStorage.</summary>
sealed class FileStore(string path)
{
    readonly object gate = new();
    Dictionary<string, string> Load() => File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))! : new();
    void Save(Dictionary<string, string> values) => File.WriteAllText(path, JsonSerializer.Serialize(values));

    public string? Get(string key) { lock (gate) return Load().GetValueOrDefault(key); }
    public void Set(string key, string? value) { lock (gate) { var v = Load(); if (value is null) v.Remove(key); else v[key] = value; Save(v); } }
    public bool Remove(string key) { lock (gate) { var v = Load(); var removed = v.Remove(key); Save(v); return removed; } }
    public void Clear(string prefix) { lock (gate) { var v = Load(); foreach (var k in v.Keys.Where(k => k.StartsWith(prefix)).ToList()) v.Remove(k); Save(v); } }
}

sealed class FilePreferences(FileStore store) : IPreferences
{
    static string Key(string key, string? sharedName) => $"{sharedName}|{key}";
    public bool ContainsKey(string key, string? sharedName = null) => store.Get(Key(key, sharedName)) != null;
    public void Remove(string key, string? sharedName = null) => store.Remove(Key(key, sharedName));
    public void Clear(string? sharedName = null) => store.Clear($"{sharedName}|");
    public void Set<T>(string key, T value, string? sharedName = null) =>
        store.Set(Key(key, sharedName), value is null ? null : value is DateTime d ? d.ToBinary().ToString() : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        // A value given to the host as PREFERENCE_<key> in the environment wins (e.g. CloudUrl for a test's server).
        var text = Environment.GetEnvironmentVariable("PREFERENCE_" + key) ?? store.Get(Key(key, sharedName));
        if (text is null) return defaultValue;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        try
        {
            object value = type == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text))
                : type == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, System.Globalization.CultureInfo.InvariantCulture)
                : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
            return (T)value;
        }
        catch (FormatException) { return defaultValue; }
    }
}

sealed class FileSecureStorage(FileStore store) : ISecureStorage
{
    public Task<string?> GetAsync(string key) => Task.FromResult(store.Get(key));
    public Task SetAsync(string key, string value) { store.Set(key, value); return Task.CompletedTask; }
    public bool Remove(string key) => store.Remove(key);
    public void RemoveAll() => store.Clear("");
}

sealed class HostFileSystem(string dataFolder, Assembly app) : IFileSystem
{
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;
    public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(dataFolder, "data")).FullName;
    string PackagePath(string name) => Path.Combine(Path.GetDirectoryName(app.Location)!, name);
    /// <summary>
    /// Package files are read from the folder that holds the app's assembly, not from an installed
    /// app package as on the platforms.
    /// </summary>
    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(PackagePath(filename)));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackagePath(filename)));
}

sealed class HostAppInfo(Assembly app) : IAppInfo
{
    public string PackageName => app.GetName().Name!;
    public string Name => app.GetName().Name!;
    public Version Version => app.GetName().Version ?? new Version(1, 0);
    public string VersionString => Version.ToString(3);
    public string BuildString => Version.Revision < 0 ? "0" : Version.Revision.ToString();
    /// <summary>
    /// This only prints the app's name to the console, where the platform implementations open the
    /// system's settings page for the app.
    /// </summary>
    public void ShowSettingsUI() => Console.WriteLine("[settings] " + Name);
    /// <summary>
    /// The theme is always Light, whatever the system's setting is.
    /// </summary>
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "Console";
    public string Manufacturer => "Host";
    public string Name => Environment.MachineName;
    public string VersionString => Environment.OSVersion.VersionString;
    public Version Version => Environment.OSVersion.Version;
    /// <summary>
    /// The platform is always reported as WinUI, whichever operating system runs the host, so code
    /// that branches on the platform takes its Windows path.
    /// </summary>
    public DevicePlatform Platform => DevicePlatform.WinUI;
    public DeviceIdiom Idiom => DeviceIdiom.Desktop;
    public DeviceType DeviceType => DeviceType.Physical;
}

sealed class HostDeviceDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    /// <summary>
    /// The display is always 1920 by 1080, landscape, at density 1 and 60 Hz. The changed event
    /// drops its handlers, so it is never raised.
    /// </summary>
    public DisplayInfo MainDisplayInfo => new(1920, 1080, 1, DisplayOrientation.Landscape, DisplayRotation.Rotation0, 60);
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }
}

sealed class HostConnectivity : IConnectivity
{
    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.Ethernet];
    /// <summary>
    /// The host always reports Internet over Ethernet. The changed event drops its handlers, so a
    /// network change is never reported.
    /// </summary>
    public NetworkAccess NetworkAccess => NetworkAccess.Internet;
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged { add { } remove { } }
}

/// <summary>Browser and launcher: the address is printed, which is how a console shows it was opened.</summary>
sealed class PrintingBrowser(Action<string> print) : IBrowser, ILauncher
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) { print("[browser] " + uri); return Task.FromResult(true); }
    /// <summary>
    /// Every address is reported as openable, where the platform launchers check whether something
    /// on the device can handle it.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) { print("[launcher] " + uri); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) { print("[launcher] " + request.File?.FullPath); return Task.FromResult(true); }
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

/// <summary>Gives the window a MauiContext, which Shell navigation and page creation look up through their parents.</summary>
sealed class HeadlessHandler(IMauiContext context) : IElementHandler
{
    /// <summary>
    /// There is no native view, so PlatformView is always null. UpdateValue and Invoke do nothing,
    /// so property changes and commands sent to the window's handler have no effect, unlike on the
    /// platform's window handler.
    /// </summary>
    public object? PlatformView => null;
    public IElement? VirtualView { get; private set; }
    public IMauiContext? MauiContext { get; private set; } = context;
    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object? args) { }
    public void DisconnectHandler() => VirtualView = null;
}

static class Essentials
{
    /// <summary>Installs the host's implementations through the internal setters the platforms use.</summary>
    public static void Install(string dataFolder, Assembly app, UiThread ui, Action<string> print)
    {
        Directory.CreateDirectory(dataFolder);
        var browser = new PrintingBrowser(print);
        Set(typeof(Preferences), "SetDefault", new FilePreferences(new FileStore(Path.Combine(dataFolder, "preferences.json"))));
        Set(typeof(SecureStorage), "SetDefault", new FileSecureStorage(new FileStore(Path.Combine(dataFolder, "secure.json"))));
        Set(typeof(FileSystem), "SetCurrent", new HostFileSystem(dataFolder, app));
        Set(typeof(AppInfo), "SetCurrent", new HostAppInfo(app));
        Set(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Set(typeof(DeviceDisplay), "SetCurrent", new HostDeviceDisplay());
        Set(typeof(Connectivity), "SetCurrent", new HostConnectivity());
        Set(typeof(Browser), "SetDefault", browser);
        Set(typeof(Launcher), "SetDefault", browser);
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, [new Func<bool>(() => !ui.IsDispatchRequired), new Action<Action>(a => ui.Dispatch(a))]);
        DispatcherProvider.SetCurrent(ui);
        _ = VersionTracking.Default; // created once here, it records this launch
    }

    static void Set(Type type, string method, object implementation) =>
        type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [implementation]);
}

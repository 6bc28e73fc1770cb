// The console host: does the platform's part of starting a MAUI app (MAUI has no Linux platform) and
// lets a user or a test drive it through typed commands.
using System.Reflection;

namespace ConsoleHost;

public sealed class Host : IPlatformApplication
{
    public UiThread Ui { get; } = new();
    public IServiceProvider Services { get; private set; } = null!;
    public IApplication Application { get; private set; } = null!;
    public Window Window { get; private set; } = null!;
    public Screen Screen { get; private set; } = null!;
    Action<string> print = _ => { };

    /// <summary>Creates the app as the platform does, on the UI thread, and opens its window.</summary>
    public static Host Start(Func<MauiApp> createApp, string dataFolder, Assembly app, Action<string>? print = null, Action<Host>? windowCreated = null)
    {
        Windows.Devices.Bluetooth.Simulation.SimulatedBionicDevice.Register(); // the device the Windows BLE stand-in serves
        var host = new Host();
        host.print = line => print?.Invoke(line);
        host.Ui.OnError = e => host.print("[error] " + e.GetBaseException().Message);
        host.Ui.Run(() =>
        {
            Essentials.Install(dataFolder, app, host.Ui, host.print);
            var mauiApp = createApp();
            host.Services = mauiApp.Services;
            IPlatformApplication.Current = host;
            var context = new MauiContext(new HostServices(host.Services, host.Ui));
            host.Application = host.Services.GetRequiredService<IApplication>();
            var window = host.Window = (Window)host.Application.CreateWindow(new ActivationState(context));
            window.Handler = new HeadlessHandler(context);
            ((IWindow)window).Created();
            ((IWindow)window).Activated();
            host.Screen = new Screen(window);
            windowCreated?.Invoke(host);
        });
        return host;
    }

    public string Show() => Ui.Run<string>(() => Task.FromResult(Screen.Render()));

    /// <summary>Waits until the UI thread has been idle and the screen unchanged for a while.</summary>
    public string Settle(int quietMs = 400, int maxMs = 15000)
    {
        var last = Show();
        var watch = System.Diagnostics.Stopwatch.StartNew();
        var stableSince = watch.ElapsedMilliseconds;
        while (watch.ElapsedMilliseconds < maxMs)
        {
            Thread.Sleep(50);
            if (!Ui.IsIdle) { stableSince = watch.ElapsedMilliseconds; continue; }
            var now = Show();
            if (now != last) { last = now; stableSince = watch.ElapsedMilliseconds; }
            else if (watch.ElapsedMilliseconds - stableSince >= quietMs) break;
        }
        return last;
    }

    /// <summary>Waits until the screen shows the text; returns the screen.</summary>
    public string WaitFor(string expected, int maxMs = 20000)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        string screen;
        while (!(screen = Show()).Contains(expected, StringComparison.OrdinalIgnoreCase) && watch.ElapsedMilliseconds < maxMs) Thread.Sleep(100);
        return screen;
    }

    /// <summary>Runs one typed command; false when it found nothing to act on.</summary>
    public bool Do(string command)
    {
        var (verb, rest) = command.Trim().IndexOf(' ') is var i and > 0 ? (command[..i].Trim(), command[(i + 1)..].Trim()) : (command.Trim(), "");
        return Ui.Run<bool>(() =>
        {
            Screen.Render();
            return Task.FromResult(verb switch
            {
                "tap" => Screen.Tap(rest),
                "type" => Screen.Type(rest),
                "check" => Screen.Check(rest),
                "back" => Do(Screen.Back),
                "show" => true,
                _ => false,
            });
        });
    }

    static bool Do(Action action) { action(); return true; }

    /// <summary>Reads commands from standard input until "quit" or its end, showing the page after each, and again
    /// whenever it changes and settles between commands (work that pauses, then goes on).</summary>
    public void RunConsole(Action? closing = null)
    {
        var gate = new object();
        var running = true;
        var shown = Settle();
        Console.WriteLine(shown);
        new Thread(() => { while (running) { Thread.Sleep(300); lock (gate) if (running && Show() != shown) Console.WriteLine(shown = Settle()); } }) { IsBackground = true }.Start();
        string? line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0) continue;
            lock (gate)
            {
                // "wait TEXT": waits until the screen shows TEXT.
                if (line.Trim() is var command && command.StartsWith("wait ")) { if (!WaitFor(command[5..], 120000).Contains(command[5..], StringComparison.OrdinalIgnoreCase)) Console.WriteLine("? not shown: " + line); }
                else if (!Do(line)) Console.WriteLine("? nothing to " + line);
                Console.WriteLine(shown = Settle());
            }
        }
        lock (gate) running = false;
        if (closing != null) Ui.Run(closing);
        Settle();
    }
}

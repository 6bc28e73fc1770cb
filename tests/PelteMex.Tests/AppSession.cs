using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace PelteMex.Tests;

/// <summary>A process the tests start and drive through its standard input and output.</summary>
public class Session : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new();
    int mark;

    protected Session(string project, IEnumerable<string> arguments, IDictionary<string, string>? environment = null)
    {
        var folder = AppContext.BaseDirectory.Replace(Path.Combine("tests", "PelteMex.Tests"), Path.Combine("stubs", project));
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
        start.ArgumentList.Add(Path.Combine(folder, project + ".dll"));
        foreach (var argument in arguments) start.ArgumentList.Add(argument);
        foreach (var (key, value) in environment ?? new Dictionary<string, string>()) start.Environment[key] = value;
        process = Process.Start(start)!;
        process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    /// <summary>Waits until the output since the last match shows the pattern; returns that output.</summary>
    public string WaitFor(string pattern, int seconds = 60)
    {
        var watch = Stopwatch.StartNew();
        while (true)
        {
            lock (output)
            {
                var text = output.ToString(mark, output.Length - mark);
                var match = Regex.Match(text, pattern);
                if (match.Success) { mark += match.Index + match.Length; return text[..(match.Index + match.Length)]; }
                if (watch.Elapsed.TotalSeconds > seconds || process.HasExited)
                    throw new TimeoutException($"'{pattern}' not shown; output was:\n{text}");
            }
            Thread.Sleep(100);
        }
    }

    public void Send(string line) => process.StandardInput.WriteLine(line);

    /// <summary>Ends the process, as a server that goes away.</summary>
    public void Stop() => process.Kill(true);

    public void Dispose()
    {
        if (!process.HasExited) process.Kill(true);
        process.Dispose();
    }
}

/// <summary>The cloud stand-in on a free loopback port, with a fresh copy of its data.</summary>
public sealed class Cloud : Session
{
    public string Url { get; }
    public Cloud() : base("CloudStandIn", ["--urls", "http://127.0.0.1:0"]) =>
        Url = Regex.Match(WaitFor(@"listening on http://127\.0\.0\.1:\d+"), @"http://127\.0\.0\.1:\d+").Value;
}

/// <summary>The app in the console host, with its own data folder (preferences and, through XDG_DATA_HOME, its
/// database) talking to the given cloud.</summary>
public sealed class App : Session
{
    public string DataFolder { get; }

    public App(Cloud cloud, string? dataFolder = null, IDictionary<string, string>? environment = null)
        : this(dataFolder ?? Directory.CreateTempSubdirectory("bionic").FullName, cloud, environment) { }

    App(string dataFolder, Cloud cloud, IDictionary<string, string>? environment)
        : base("PelteMex.Host", [dataFolder], new Dictionary<string, string>(environment ?? new Dictionary<string, string>()) { ["PREFERENCE_CloudUrl"] = cloud.Url, ["XDG_DATA_HOME"] = dataFolder })
        => DataFolder = dataFolder;

    /// <summary>Types a command and waits for the screen that follows it to show the pattern.</summary>
    public string Do(string command, string expect, int seconds = 60) { Send(command); return WaitFor(expect, seconds); }

    /// <summary>A first start, signed in as admin (no pending agreements): the device type selection.</summary>
    public static App SignedIn(Cloud cloud, Dictionary<string, string>? device = null)
    {
        var app = new App(cloud, environment: device);
        app.WaitFor("== InitialSelectLanguagePage ==");
        app.Do("tap Skip", "== ApplicationStartupPage ==");
        app.Do("tap Log in", "== AuthenticationPage ==");
        app.Send("type EmailInputEntry admin@example.com");
        app.Send("type PasswordInputEntry Admin-1");
        app.Do("tap Log in", "== PeripheralTypeSelectionPage ==");
        return app;
    }

    /// <summary>From the type selection to the operation page with the device found.</summary>
    public void FindDevice(string type, string serial, string firmware)
    {
        Do($"tap {type}", @"\(selected\)");
        Do("tap Next", "== InitialAssistantPage ==");
        Do("tap Start", "== PeripheralConnectionPage ==");
        Send($"type serialNumberInput {serial}");
        Send("type pinCodeInput 123456");
        Send("tap Find your device");
        Do($"wait {firmware}", $@"Firmware\s+{firmware}\s+\[Back\]\s+\[Next\]\n");
        Do("tap Next", "== PeripheralOperationPage ==");
    }
}

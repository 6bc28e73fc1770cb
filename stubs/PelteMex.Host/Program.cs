// Entry of the console host, standing in for MAUI's Windows platform: starts the PelteMex app as the platform
// does and reads typed commands (tap, type, check, back, show, quit). The first argument, or BIONIC_CONNECT_DATA,
// names the folder that holds the app's preferences and files.
using ConsoleHost;

var data = args.FirstOrDefault() ?? Environment.GetEnvironmentVariable("BIONIC_CONNECT_DATA")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BionicConnectHost");
Microsoft.UI.Xaml.Window? nativeWindow = null;
var host = Host.Start(PelteMex.MauiProgram.CreateMauiApp, data, typeof(PelteMex.App).Assembly, Console.WriteLine,
    started => nativeWindow = WindowsPlatform.Created(started));
host.RunConsole(() => WindowsPlatform.Close(nativeWindow!));

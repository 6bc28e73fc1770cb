// Entry of the console host (stand-in for the platform's start of the app).
ConsoleHost.Host.Start(() => throw new NotImplementedException(), Path.Combine(Path.GetTempPath(), "x"), typeof(ConsoleHost.Host).Assembly).RunConsole();

using System.Reflection;
using Xunit;

namespace PelteMex.Tests;

/// <summary>The app's start, the language selection and the startup page, driven as a user does.</summary>
public class StartTests
{
    /// <summary>
    /// The version is read from the host's PelteMex.dll in the stubs output, found by swapping the
    /// test path segment as Session does. The window title shows only its major and minor parts.
    /// </summary>
    static readonly Version AppVersion = AssemblyName.GetAssemblyName(Path.Combine(
        AppContext.BaseDirectory.Replace(Path.Combine("tests", "PelteMex.Tests"), Path.Combine("stubs", "PelteMex.Host")), "PelteMex.dll")).Version!;

    [Fact]
    public void FirstStartOpensLanguageSelectionAndTheNextTheStartupPage()
    {
        using var cloud = new Cloud();
        using var first = new App(cloud);
        var screen = first.WaitFor("== InitialSelectLanguagePage ==");
        Assert.Contains($"[window: Bionic Connect v{AppVersion.Major}.{AppVersion.Minor}]", screen);
        first.Send("quit");
        // Sharing the first app's data folder, a second start skips the language page and opens
        // the startup page.
        using var next = new App(cloud, first.DataFolder);
        Assert.Contains($"[window: Bionic Connect v{AppVersion.Major}.{AppVersion.Minor}]", next.WaitFor("== ApplicationStartupPage =="));
    }

    [Fact]
    public void SelectingALanguageSetsTheCultureAndTheTextsFollow_SkipKeepsIt()
    {
        using var cloud = new Cloud();
        // This app has a fresh folder of its own, and Skip leaves the culture at en-US, as the
        // sign-up link shows.
        using (var skipping = new App(cloud))
        {
            skipping.WaitFor("== InitialSelectLanguagePage ==");
            skipping.Do("tap Skip", "== ApplicationStartupPage ==");
            skipping.Do("tap Sign up", @"\[browser\] .*/Identity/Account/Register\?app=Logic&lang=en-US");
        }

        // Another fresh folder makes this a first start again, with the language list shown.
        using var app = new App(cloud);
        // The seeded SupportedResourceLanguages by native name, the current one first and selected.
        app.WaitFor(@"- English \(United States\) \(selected\)\s+- Deutsch \(Deutschland\)\s+- español \(España\)\s+- français \(France\)\s+- italiano \(Italia\)\s+\[Skip\]");
        app.Do("tap Deutsch", @"- Deutsch \(Deutschland\) \(selected\)");
        // No translations are stored before the first log-in: the texts fall back to the English resources.
        app.Do("tap Confirm", @"== ApplicationStartupPage ==(.|\n)*Welcome(.|\n)*\[Log in\]");
        // The confirmed culture reaches the sign-up link as lang=de-DE.
        app.Do("tap Sign up", @"\[browser\] .*lang=de-DE");
        app.Do("tap Log in", "== AuthenticationPage ==");
        app.Send("type EmailInputEntry admin@example.com");
        app.Send("type PasswordInputEntry Admin-1");
        // Logging in stores the cloud's translations; the next page shows them in the chosen culture.
        app.Do("tap Log in", @"== PeripheralTypeSelectionPage ==(.|\n)*Wählen Sie Ihr Gerät");
        app.Send("quit");

        // The same folder keeps the German culture and the stored translations, so the startup
        // page opens in German.
        using var next = new App(cloud, app.DataFolder);
        next.WaitFor(@"== ApplicationStartupPage ==(.|\n)*Willkommen bei Bionic Connect(.|\n)*\[Anmelden\]");
    }

    [Fact]
    public void StartupPageChangesLanguageOpensItsLinksAndLogsIn()
    {
        using var cloud = new Cloud();
        using var app = new App(cloud);
        app.WaitFor("== InitialSelectLanguagePage ==");
        app.Do("tap Skip", "== ApplicationStartupPage ==");
        app.Do("tap Change language", @"== ChangeLanguagePage ==\s+Languages\s+- English \(United States\) \(selected\)");
        app.Do("tap Deutsch", @"- Deutsch \(Deutschland\) \(selected\)");
        // Cancel drops the tapped language, so the next sign-up link still carries en-US.
        app.Do("tap Cancel", "== ApplicationStartupPage ==");
        app.Do("tap Sign up", @"\[browser\] .*lang=en-US");
        app.Do("tap Change language", @"== ChangeLanguagePage ==\s+Languages\s+- English \(United States\) \(selected\)");
        app.Do("tap Deutsch", @"- Deutsch \(Deutschland\) \(selected\)");
        app.Do("tap Confirm", "== ApplicationStartupPage ==");
        // Confirm applies de-DE, and the list then shows Deutsch first and selected.
        app.Do("tap Sign up", @"\[browser\] http://127\.0\.0\.1:\d+/Identity/Account/Register\?app=Logic&lang=de-DE");
        app.Do("tap Change language", @"== ChangeLanguagePage ==\s+Languages\s+- Deutsch \(Deutschland\) \(selected\)\s+- English");
        app.Do("tap Cancel", "== ApplicationStartupPage ==");
        app.Do("tap Össur", @"\[browser\] https://company\.example/global");
        app.Do("tap Log in", "== AuthenticationPage ==");
    }
}

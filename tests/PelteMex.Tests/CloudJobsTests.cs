using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace PelteMex.Tests;

/// <summary>The jobs that talk to the cloud (log in, terms and conditions, translations, sync), driven as a user does.</summary>
public class CloudJobsTests
{
    /// <summary>The page shows the text (within one screen; screens start with "== Page ==").</summary>
    static string On(string page, string text) => $"== {page} ==[^=]*?{text}";

    /// <summary>Waits for the pattern, asking for the screen again while the app works in the background.</summary>
    static string Await(App app, string pattern, int seconds = 90)
    {
        for (var waited = 0; ; waited += 5)
            try { return app.WaitFor(pattern, 5); }
            catch (TimeoutException) when (waited < seconds) { app.Send("show"); }
    }

    /// <summary>The button is shown enabled.</summary>
    static string Enabled(string button) => $@"\[{button}\](?! \(disabled)";

    static App LoginPage(Cloud cloud, string? dataFolder = null)
    {
        var app = new App(cloud, dataFolder);
        if (dataFolder is null)
        {
            app.WaitFor("== InitialSelectLanguagePage ==");
            app.Do("tap English", @"English \(United States\) \(selected\)");
            app.Do("tap Confirm", "== ApplicationStartupPage ==");
        }
        else app.WaitFor("== ApplicationStartupPage ==");
        app.Do("tap Log in", "== AuthenticationPage ==");
        return app;
    }

    static JsonNode State(Cloud cloud)
    {
        using var http = new HttpClient();
        return http.GetFromJsonAsync<JsonNode>(cloud.Url + "/standin/state").GetAwaiter().GetResult()!;
    }

    static JsonNode[] Packets(Cloud cloud, string user) =>
        State(cloud)["syncPackets"]!.AsArray().Where(p => (string?)p!["user"] == user).ToArray()!;

    /// <summary>The app's secure storage holds a cloud credential.</summary>
    static bool SignedIn(App app) => Path.Combine(app.DataFolder, "secure.json") is var file && File.Exists(file) && File.ReadAllText(file).Contains("AccessToken");

    [Fact]
    public void LogInChecksItsFieldsAndRefusesWrongPasswordAndMissingRole()
    {
        using var cloud = new Cloud();
        using var app = LoginPage(cloud);
        app.Do("show", On("AuthenticationPage", @"<EmailInputEntry: >[^=]*<PasswordInputEntry: >[^=]*\[Log in\] \(disabled\)"));
        // A malformed e-mail is checked when the field loses the focus; an empty password keeps Log in off.
        app.Do("type Email technician", On("AuthenticationPage", @"\[Log in\] \(disabled\)"));
        app.Do("type Password Technician-1", On("AuthenticationPage", @"\[Log in\] \(disabled\)"));
        app.Do("type Email technician@example.com", On("AuthenticationPage", @"\[Log in\] \(disabled\)"));
        app.Do("type Password", On("AuthenticationPage", @"\[Log in\] \(disabled\)"));
        app.Do("type Password wrong-1", On("AuthenticationPage", Enabled("Log in")));
        app.Send("tap Log in");
        Await(app, On("AuthenticationPage", @"Invalid email or password\."));
        Assert.False(SignedIn(app));

        // A known user without the LogicExpert, ToolboxExpert or Admin role is refused and signed out again.
        app.Send("type Email norole@example.com");
        app.Send("type Password NoRole-1");
        app.Send("tap Log in");
        Await(app, On("AuthenticationPage", @"Your account does not have access to this application\."));
        Assert.False(SignedIn(app));
        Assert.Empty(Packets(cloud, "norole@example.com"));

        app.Do("tap Forgot password", @"\[browser\] http://127\.0\.0\.1:\d+/Identity/Account/ForgotPassword\?app=Logic&lang=en-US");

        // A ToolboxExpert with one of the two agreements still pending gets the terms.
        app.Send("type Email toolbox@example.com");
        app.Send("type Password Toolbox-1");
        app.Send("tap Log in");
        Await(app, "== TermsAndConditionsPage ==");
        Assert.True(SignedIn(app));

        // With the cloud gone, I agree fails: the terms stay up and no error escapes the app.
        app.Send("tap I have read and accept the privacy notice");
        app.Do("tap I have read and accept the terms of use", On("TermsAndConditionsPage", Enabled("I agree")));
        cloud.Stop();
        app.Send("tap I agree");
        var shown = Await(app, On("TermsAndConditionsPage", Enabled("I agree"))) + app.Do("show", "== TermsAndConditionsPage ==");
        Assert.DoesNotContain("[error]", shown);
    }

    [Fact]
    public void RememberMeFillsTheFieldsAtTheNextStart_WithoutItTheyStayEmpty()
    {
        using var cloud = new Cloud();
        string remembered, forgotten;
        using (var app = LoginPage(cloud))
        {
            app.Send("type Email admin@example.com");
            app.Send("type Password Admin-1");
            app.Do("check Remember me", On("AuthenticationPage", @"\[x\]\s+Remember me"));
            // No agreement is pending for this user: the device type selection opens.
            app.Send("tap Log in");
            Await(app, "== PeripheralTypeSelectionPage ==");
            app.Send("quit");
            remembered = app.DataFolder;
        }
        using (var next = LoginPage(cloud, remembered))
        {
            next.WaitFor(@"<EmailInputEntry: admin@example\.com>[^=]*<PasswordInputEntry: \*{7}>[^=]*\[x\]\s+Remember me[^=]*" + Enabled("Log in"));
            next.Do("check Remember me", @"\[ \]\s+Remember me");
            next.Send("tap Log in");
            Await(next, "== PeripheralTypeSelectionPage ==");
            next.Send("quit");
            forgotten = next.DataFolder;
        }
        using var last = LoginPage(cloud, forgotten);
        last.WaitFor(@"<EmailInputEntry: >[^=]*<PasswordInputEntry: >[^=]*\[ \]\s+Remember me");
    }

    [Fact]
    public void SignInFetchesTranslationsSyncsAndShowsPendingTermsWhichIAgreeAcceptsInTheCloud()
    {
        using var cloud = new Cloud();
        using (var app = LoginPage(cloud))
        {
            app.Send("type Email technician@example.com");
            app.Send("type Password Technician-1");
            app.Send("tap Log in");
            // The agreement texts are the cloud's translations, stored in the local database (the resources hold others).
            var terms = Await(app, On("TermsAndConditionsPage", @"Privacy notice \(version 2025-06\)[^=]*I have read and accept the privacy notice[^=]*Terms of use[^=]*\[I agree\] \(disabled\)"));
            Assert.DoesNotContain("Terms of use (version", terms);
            // The sync after sign-in sent this client to the cloud.
            Assert.Equal(1, (int)Packets(cloud, "technician@example.com").Single()["counts"]!["clients"]!);
            cloud.WaitFor("GET /api/v2/I18N/Translations");

            app.Do("tap I have read and accept the privacy notice",
                On("TermsAndConditionsPage", @"Terms of use \(version 2025-06\)[^=]*I have read and accept the terms of use[^=]*\[I agree\] \(disabled\)"));
            app.Do("tap I have read and accept the terms of use", On("TermsAndConditionsPage", Enabled("I agree")));
            app.Send("tap I agree");
            Await(app, "== PeripheralTypeSelectionPage ==");
            var user = State(cloud)["users"]!.AsArray().Single(u => (string?)u!["email"] == "technician@example.com")!;
            Assert.Equal(new[] { "mirator_privacy_notice", "mirator_terms_of_use" }, user["acceptedAgreements"]!.AsArray().Select(a => (string)a!).Order());
            app.Send("quit");

            // The next sign-in goes straight to the device type selection.
            using var next = LoginPage(cloud, app.DataFolder);
            next.Send("type Email technician@example.com");
            next.Send("type Password Technician-1");
            next.Send("tap Log in");
            Await(next, "== PeripheralTypeSelectionPage ==");
            // The stored cut-off holds translations back for a day.
            Assert.Throws<TimeoutException>(() => cloud.WaitFor("I18N/Translations", 2));
        }
    }

    [Fact]
    public void TheSyncAtCompletionUploadsTheStoredFieldTestResults()
    {
        using var cloud = new Cloud();
        // The device already runs the latest release (Rheo Knee 1.2), so the operation step goes straight to completion.
        using var app = App.SignedIn(cloud, new() { ["BIONIC_DEVICE_MAIN_APP"] = "RKK4MMR0102000" });
        app.FindDevice("Rheo Knee®", "351234", "01.02.000");
        Await(app, On("PeripheralOperationPage", @"Firmware is already up to date[^=]*" + Enabled("Next")));
        Assert.Null(Packets(cloud, "admin@example.com").Single()["packet"]!["testSuiteResults"]?.AsArray().FirstOrDefault());
        app.Send("tap Next");
        Await(app, "== CompletionPage ==");

        // The stand-in decompressed the packet: it holds the stored suite result and its test results.
        var packet = Packets(cloud, "admin@example.com").Last()["packet"]!;
        var suite = packet["testSuiteResults"]!.AsArray().Single()!;
        Assert.Equal("351234", (string?)suite["PeripheralId"]);
        Assert.Equal("0b6f3c1e-5a51-4c55-9f0e-1d2a7c000003", (string?)suite["AuthorId"]);
        Assert.Equal("Skip", (string?)suite["ReturnCode"]);
        var tests = packet["testResults"]!.AsArray();
        Assert.Equal(4, tests.Count);
        Assert.All(tests, t => Assert.Equal((string?)suite["Id"], (string?)t!["TestSuiteResultId"]));
        Assert.Equal("351234", (string?)packet["peripherals"]!.AsArray().Single()!["Id"]);
    }
}

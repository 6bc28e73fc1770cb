using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Xunit;

namespace PelteMex.Tests;

/// <summary>Device type, finding, updating and validating the simulated device, driven as a user does.</summary>
public class DeviceJobsTests
{
    /// <summary>Rows of a query on the app's database (XDG_DATA_HOME/Dalreren/Bionic Connect/Db), once one matches.</summary>
    static string Rows(App app, string sql, string pattern)
    {
        // The path lies under the data folder because App points XDG_DATA_HOME at that folder.
        var path = Path.Combine(app.DataFolder, "Dalreren", "Bionic Connect", "Db", "MiraTor.db");
        // Each attempt sleeps 200 ms and then queries. The loop stops when the rows match or 20
        // seconds have passed, so a pattern that never matches costs about 20 seconds before the
        // assertion below fails.
        var watch = Stopwatch.StartNew();
        string rows;
        do
        {
            Thread.Sleep(200);
            // Each attempt opens and fully closes its own read-only connection. With pooling off,
            // no handle on the app's file stays open between polls.
            using var connection = new SqliteConnection($"Data Source={path};Mode=ReadOnly;Pooling=False");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            using var reader = command.ExecuteReader();
            var lines = new List<string>();
            while (reader.Read()) lines.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue)));
            rows = string.Join("\n", lines);
        } while (!Regex.IsMatch(rows, pattern) && watch.Elapsed.TotalSeconds < 20);
        // Asserting after the loop makes a timed-out wait fail with the last rows read.
        Assert.Matches(pattern, rows);
        return rows;
    }

    [Fact]
    public void TypeSelectionAssistantAndFindingTheDevice_ClosingSavesTheResults()
    {
        using var cloud = new Cloud();
        using var app = App.SignedIn(cloud);
        // The types of Config.json, in the enum's order.
        app.Do("show", @"Select your device\s+- Proprio Foot®\s+- Rheo Knee®\s+- Navii®\s+- Power Knee™\s+\[Back\] \(disabled\)\s+\[Next\] \(disabled\)");
        // (.|\n)* lets a match run across lines, since . alone stops at a newline.
        app.Do("tap Rheo Knee®", @"- Rheo Knee® \(selected\)(.|\n)*\[Next\]\n");
        app.Do("tap Next", @"== InitialAssistantPage ==(.|\n)*1\s+Turn on and connect to your device\s+2\s+Run operation\s+3\s+Validation successful\s+\[Back\]\s+\[Start\]");
        app.Do("tap Start", @"== PeripheralConnectionPage ==(.|\n)*\[Find your device\] \(disabled\)");

        // A Proprio serial does not fit the Rheo Knee, and a PIN has six digits: finding stays off.
        app.Send("type pinCodeInput 123456");
        // The six-digit PIN is already typed, so the disabled button here comes from the serial
        // alone.
        app.Do("type serialNumberInput 221234", @"<serialNumberInput: 221234>(.|\n)*\[Find your device\] \(disabled\)");
        app.Send("type serialNumberInput 351234");
        // With a fitting serial, a five-digit PIN still keeps Find your device disabled.
        app.Do("type pinCodeInput 12345", @"<pinCodeInput: 12345>(.|\n)*\[Find your device\] \(disabled\)");
        // A fitting serial that nobody advertises is not found; a wrong PIN fails the pairing.
        app.Send("type serialNumberInput 351235");
        app.Send("type pinCodeInput 123456");
        app.Send("tap Find your device");
        app.Do("wait was not found", "Device 351235 was not found. Check the serial number");
        app.Send("type serialNumberInput 351234");
        app.Send("type pinCodeInput 654321");
        app.Send("tap Find your device");
        app.Do("wait Something went wrong", @"Something went wrong. Please try again.\s+\[Back\]\s+\[Next\] \(disabled\)");
        // The right PIN pairs and connects; the firmware version comes from the system versions report.
        app.Send("type pinCodeInput 123456");
        app.Send("tap Find your device");
        app.Do("wait 01.01.000", @"Rheo Knee®\s+351234\s+Firmware\s+01.01.000\s+\[Back\]\s+\[Next\]\n");
        // Finding the device has already written its peripheral row, PIN included.
        Rows(app, "SELECT Id, Type, Model, PinCode FROM Peripherals", @"^351234\|Rheo\|RHEO3\|123456$");

        // No firmware variable is set, so the device reports 01.01.000 and the operation page
        // offers 01.02.000.
        app.Do("tap Next", @"== PeripheralOperationPage ==(.|\n)*- Update firmware \| New version 01.02.000");
        // Quitting stores the field test. The query orders by TestName for a fixed row order, and
        // the Find row is the only one whose codes differ from the suite's.
        app.Send("quit");
        // Closing the window stores the field test so far: the device was found, nothing updated yet.
        Rows(app, "SELECT s.PeripheralId, s.ReturnCode, r.TestName, r.ReturnCode FROM TestSuiteResults s JOIN TestResults r ON r.TestSuiteResultId = s.Id ORDER BY r.TestName",
            @"^351234\|8\|Field Update\|8\n351234\|8\|Find Bionic Peripheral\|11\n351234\|8\|Update Bionic Peripheral\|8\n351234\|8\|Verify Bionic Peripheral\|8$");
    }

    [Fact]
    public void UpdateWithProgressValidateAndComplete_ThenUpdateAnotherDevice()
    {
        using var cloud = new Cloud();
        // The variables make the simulated device a Power Knee whose main app reports 03.00.003,
        // as FindDevice expects.
        using var app = App.SignedIn(cloud, new() { ["BIONIC_DEVICE_TYPE"] = "PowerKnee", ["BIONIC_DEVICE_MAIN_APP"] = "PKK3MMR0300003" });
        app.FindDevice("Power Knee™", "521234", "03.00.003");
        // Start stays disabled until a version is chosen.
        app.Do("show", @"- Update firmware \| New version 03.04.000 \| Power Knee firmware 3.4.\s+\[Start\] \(disabled\)");
        app.Do("tap New version 03.04.000", @"\(selected\)\s+\[Start\]\n");
        app.Send("tap Start");
        app.Do("wait Update successfully completed", @"Firmware\s+03.04.000\s+\(100%\)\s+Update successfully completed\s+Your device was updated to version 03.04.000.\s+\[Back\] \(disabled\)\s+\[Next\]\n");
        // Progress went through the snapshot, the reboot into the bootloader, the upload, applying it and the reboot into the main app.
        using var logFile = new FileStream(Directory.GetFiles(Path.Combine(app.DataFolder, "Dalreren", "Bionic Connect", "Logs")).Single(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        // The log file is the only one in the folder and is opened with ReadWrite sharing, since
        // the running app may still hold it.
        var log = new StreamReader(logFile).ReadToEnd();
        // The progress values must appear in rising order, 10, 15, 90 and 100, with the reboot
        // into the bootloader before the upload and the reboot into the main app at the end.
        Assert.Matches(@"Checking device...: 10\n(.|\n)*Will reboot to: HOST_BOOTLOADER(.|\n)*Updating firmware...: 15\n(.|\n)*Firmware uploaded and updated(.|\n)*applying the changes...: 90\n(.|\n)*Will reboot to: HOST_MAIN_APP(.|\n)*Reboot complete: 100\n", log);

        app.Do("tap Next", @"== PeripheralValidationPage ==(.|\n)*\[Run validation\]");
        app.Send("tap Run validation");
        app.Do("wait Validation complete", @"\(100%\)\s+Completed\s+Validation complete\s+\[Back\] \(disabled\)\s+\[Complete\]\n");
        app.Do("tap Complete", @"== CompletionPage ==(.|\n)*The device was successfully updated and validated.(.|\n)*\[Update next device\]");
        // The update row keeps the old and new versions as JSON in its _results column.
        Rows(app, "SELECT s.PeripheralId, s.ReturnCode, r.TestName, r.ReturnCode, r._results FROM TestSuiteResults s JOIN TestResults r ON r.TestSuiteResultId = s.Id WHERE r.TestName LIKE 'Update%'",
            @"^521234\|11\|Update Bionic Peripheral\|11\|{""old_firmware_version"":""03.00.003"",""new_firmware_version"":""03.04.000""}$");
        // The device's versions against the release, its variables against the snapshot taken before the update.
        Rows(app, "SELECT r.TestName, r.ReturnCode, r._results FROM TestResults r WHERE r.TestName LIKE 'Verify%'",
            @"^Verify Bionic Peripheral\|11\|.*""expected_firmwares"":\[""PKK3MMR0304000""\],""actual_firmwares"":\[""PKK3MMR0304000""\],""POWER_KNEE_AMPUTATION_TYPE_BEFORE"":""0"",""POWER_KNEE_AMPUTATION_TYPE_AFTER"":""0"",""POWER_KNEE_SA_MODE_BEFORE"":""0"",""POWER_KNEE_SA_MODE_AFTER"":""0""");
        cloud.WaitFor(@"sync packet from admin@example.com: .*testSuiteResults=1");
        // Update next device starts over at the type selection.
        app.Do("tap Update next device", @"== PeripheralTypeSelectionPage ==(.|\n)*- Power Knee™");
    }

    [Fact]
    public void UpdateToALimitedRelease_RecordsAndValidatesTheInstalledRelease()
    {
        using var cloud = new Cloud();
        using var app = App.SignedIn(cloud, new() { ["BIONIC_DEVICE_TYPE"] = "PowerKnee", ["BIONIC_DEVICE_MAIN_APP"] = "PKK3MMR0300003" });
        app.FindDevice("Power Knee™", "521234", "03.00.003");
        // An access code unlocks a limited release, listed above the public one.
        app.Do("tap I have an access code", @"Enter access code");
        app.Send("type input POWER-BETA-35");
        app.Do("tap Submit", @"- Update firmware \| New version 03.05.000(.|\n)*- Update firmware \| New version 03.04.000");
        app.Do("tap New version 03.05.000", @"03.05.000 [^\n]*\(selected\)");
        app.Send("tap Start");
        app.Do("wait Update successfully completed", @"Your device was updated to version 03.05.000.");
        app.Do("tap Next", @"== PeripheralValidationPage ==(.|\n)*\[Run validation\]");
        app.Send("tap Run validation");
        app.Do("wait Validation complete", @"\(100%\)\s+Completed\s+Validation complete");
        app.Do("tap Complete", "== CompletionPage ==");
        // Validation expects and finds the firmware of the installed limited release rather than
        // the public release checked in the previous test.
        Rows(app, "SELECT r.TestName, r.ReturnCode, r._results FROM TestResults r WHERE r.TestName LIKE 'Update%' OR r.TestName LIKE 'Verify%' ORDER BY r.TestName",
            @"^Update Bionic Peripheral\|11\|{""old_firmware_version"":""03.00.003"",""new_firmware_version"":""03.05.000""}\nVerify Bionic Peripheral\|11\|.*""expected_firmwares"":\[""PKK3MMT0305000""\],""actual_firmwares"":\[""PKK3MMT0305000""\]");
    }

    [Fact]
    public void LimitedReleaseByAccessCode_LowBatteryFailsTheUpdate_RetryCancelAndRebootToMain()
    {
        using var cloud = new Cloud();
        // A battery of 20 and a main app already at the latest public release, so only an access
        // code offers an update.
        using var app = App.SignedIn(cloud, new() { ["BIONIC_DEVICE_BATTERY"] = "20", ["BIONIC_DEVICE_MAIN_APP"] = "RKK4MMR0102000" });
        app.FindDevice("Rheo Knee®", "351234", "01.02.000");
        app.Do("show", @"- Update firmware \| Firmware is already up to date \| Rheo Knee firmware 1.2");
        app.Do("tap I have an access code", @"Enter access code(.|\n)*<input: >");
        app.Send("type input NOPE");
        // An unknown code keeps the dialog open with its error.
        app.Do("tap Submit", @"<input: NOPE>\s+Access code\s+Invalid code.");
        app.Send("type input RHEO-BETA-13");
        app.Do("tap Submit", @"- Update firmware \| New version 01.03.000 \| Rheo Knee firmware 1.3 for field evaluation.\s+- Update firmware \| Firmware is already up to date");
        // A valid code closes the dialog, so the screen after choosing the version no longer shows
        // it.
        Assert.DoesNotContain("Enter access code", app.Do("tap New version 01.03.000", @"01.03.000 [^\n]*\(selected\)"));

        // The battery (20%) is below Config.json's 30% for the Rheo Knee: the update stops before the upload.
        app.Send("tap Start");
        // The low battery stops the run with Cancel and Retry offered.
        app.Do("wait at least", @"Operation failed\s+The battery level is too low to update. It needs to be at least 30%.\s+\[Cancel\]\s+\[Retry\]");
        // Retry runs again and fails the same way, since the battery has not changed.
        app.Do("tap Retry", @"In progress...");
        app.Do("wait at least", @"Operation failed\s+The battery level is too low to update. It needs to be at least 30%.\s+\[Cancel\]\s+\[Retry\]");
        // Cancel clears the choice; the failed run left the device in its bootloader, so it offers the reboot to the main app.
        app.Do("tap Cancel", @"- Reboot to main application \| Restart the device into its main application.\s+\[Start\] \(disabled\)");
        app.Do("tap Reboot to main application", @"\(selected\)\s+\[Start\]\n");
        app.Send("tap Start");
        // The reboot completes despite the battery, which is shown as a warning above the
        // progress.
        app.Do("wait Reboot complete", @"Battery too low\s+A battery level of at least 30% is needed to update the device.\s+\(100%\)\s+Completed\s+Reboot complete");
        // Back in the main app the updates are listed again, held back by the battery.
        app.Do("wait I have an access code", @"Battery too low(.|\n)*- Update firmware \| New version 01.03.000(.|\n)*\[Start\] \(disabled\)");
    }
}

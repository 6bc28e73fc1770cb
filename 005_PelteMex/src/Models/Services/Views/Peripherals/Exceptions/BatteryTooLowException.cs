/*
 * Exception raised when a peripheral's battery is below the required minimum; it carries that
 * minimum and a translation key so the UI can show a localized message.
 */
using Xeptions;

namespace PelteMex.Models.Services.Views.Peripherals.Exceptions;

public class BatteryTooLowException : Xeption
{
    public string TranslationTerm { get; private set; }
    public int BatteryLevel { get; private set; }

    /// <summary>
    /// The message and BatteryLevel both hold the required minimum passed in, not the battery level
    /// that was measured.
    /// </summary>
    public BatteryTooLowException(int batteryLevel)
        : base(message: $"Battery level is below the minimum of {batteryLevel}%")
    {
        TranslationTerm = "battery_needs_to_be_at_least";
        BatteryLevel = batteryLevel;
    }
}

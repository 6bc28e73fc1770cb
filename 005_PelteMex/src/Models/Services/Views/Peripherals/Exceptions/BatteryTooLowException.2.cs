/*
 * Low-battery error holding a translation term and battery level that only the class can set.
 */
using PelteMex.Operations;
using Xeptions;

namespace PelteMex.Models.Services.Views.Peripherals.Exceptions;
public class BatteryTooLowException : Xeption
{
    public string TranslationTerm { get; private set; }

    public int BatteryLevel { get; private set; }
}

/*
 * Declares a base change record and a variable change that carries an id, a numeric value and its
 * display text.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.PeripheralSettings;

public abstract record PeripheralSettingChange;

public sealed record VariableSettingChange(
    string VariableId,
    double Value,
    string DisplayValue) : PeripheralSettingChange;

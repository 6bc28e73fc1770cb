using ErrorOr;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

/// <summary>
/// Shared ErrorOr errors. The code string identifies each one, and the factory used sets its
/// category: NotFound, Validation or Failure.
/// </summary>
public static class PeripheralErrors
{
    public static Error NotFoundError = Error.NotFound(
        "Peripheral.NotFound",
        "The specified peripheral was not found.");

    /// <summary>
    /// Typed NotFound, whereas the source and target connection errors below are Validation.
    /// </summary>
    public static Error NotConnectedError = Error.NotFound(
        "Peripheral.NotConnected",
        "The specified peripheral is not connected.");

    /// <summary>
    /// Also typed NotFound, even though the peripheral itself exists.
    /// </summary>
    public static Error ActionNotSupportedError = Error.NotFound(
        "Peripheral.ActionNotSupported",
        "The specified peripheral does not support this action.");

    /// <summary>
    /// Error when source and target peripherals are different types for copy operations.
    /// </summary>
    public static Error TypeMismatchError = Error.Validation(
        "Peripheral.TypeMismatch",
        "Source and target peripherals must be of the same type.");

    /// <summary>
    /// Error when the source peripheral is not connected.
    /// </summary>
    public static Error SourceNotConnectedError = Error.Validation(
        "Peripheral.SourceNotConnected",
        "The source peripheral is not connected.");

    /// <summary>
    /// Error when the target peripheral is not connected.
    /// </summary>
    public static Error TargetNotConnectedError = Error.Validation(
        "Peripheral.TargetNotConnected",
        "The target peripheral is not connected.");

    /// <summary>
    /// Error when no settings are available to copy.
    /// </summary>
    public static Error NoSettingsToCopyError = Error.NotFound(
        "Peripheral.NoSettingsToCopy",
        "No settings available to copy for this device type.");

    // Setting-related errors
    public static Error UnknownSettingVariableError = Error.Failure(
        "Peripheral.UnknownSettingVariable",
        "The specified setting variable is not recognized.");

  	/// <summary>
  	/// The write errors share the Failure type with UnknownSettingVariable, so only their codes and
  	/// messages tell them apart.
  	/// </summary>
  	public static Error WriteSettingFailedError = Error.Failure(
		"Peripheral.WriteSettingFailed",
		"Failed to write setting value to peripheral.");

	/// <summary>
	/// Error when the per-peripheral pending setting write queue is full.
	/// </summary>
	public static Error SettingWriteQueueFullError = Error.Failure(
		"Peripheral.SettingWriteQueueFull",
		"Too many pending setting writes for this peripheral.");

	/// <summary>
	/// Error when a setting write was cancelled (for example due to
	/// disconnection or explicit cancellation of queued operations).
	/// </summary>
	public static Error SettingWriteCancelledError = Error.Failure(
		"Peripheral.SettingWriteCancelled",
		"Setting write was cancelled.");

	/// <summary>
	/// Error when a device disconnects while its pending setting writes are
	/// still being processed by the per-peripheral writer loop.
	/// </summary>
	public static Error SettingWriteDisconnectedError = Error.Failure(
		"Peripheral.SettingWriteDisconnected",
		"Peripheral disconnected while processing pending setting writes.");
}

namespace PelteMex.Resources.Definitions.Exceptions;

/// <summary>
/// Peripheral broker failures; PeripheralAdapterBroker imports it statically and raises its
/// errors inline, so it holds no members yet.
/// </summary>
public static class PeripheralExceptions
{
}

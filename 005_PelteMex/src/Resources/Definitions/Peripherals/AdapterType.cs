namespace PelteMex.Resources.Definitions.Peripherals;

/// <summary>
/// The peripheral adapters the app can pick; each name is the key its IPeripheralAdapter is
/// registered under (UseCommonMaui) and the value stored in the "IPeripheralAdapter" preference.
/// </summary>
public enum AdapterType
{
    BleWinAdapter,
    VirtualAdapter
}

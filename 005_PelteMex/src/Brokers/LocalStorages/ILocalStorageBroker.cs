/*
 * Stores and reads back one email and password pair on the device.
 */
namespace PelteMex.Brokers.LocalStorages
{
    public interface ILocalStorageBroker
    {
        ValueTask StoreLoginInformationAsync(string email, string password);

        /// <summary>
        /// Returns both values together as a tuple.
        /// </summary>
        ValueTask<(string email, string password)> GetStoredLoginInformationAsync();
    }
}

/*
 * Saves and loads login details: the email goes into AppSettings.Default and the password into
 * platform SecureStorage under the key "password", whose GetAsync yields null when nothing was
 * stored.
 */
using PelteMex.Utils;

namespace PelteMex.Brokers.LocalStorages;

public class LocalStorageBroker : ILocalStorageBroker
{
    public async ValueTask StoreLoginInformationAsync(string email, string password)
    {
        AppSettings.Default.Email = email;
        await SecureStorage.SetAsync("password", password);
    }

    public async ValueTask<(string email, string password)> GetStoredLoginInformationAsync()
    {
        string email = AppSettings.Default.Email;
        string password = await SecureStorage.GetAsync("password");
        return (email, password);
    }
}

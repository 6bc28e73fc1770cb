/*
 * Declares a synchronous contract for obtaining the application's Config object.
 */
using PelteMex.Operations;

namespace PelteMex.Services.ConfigurationServices
{
    public interface IConfigurationService
    {
        Config GetConfiguration();
    }
}

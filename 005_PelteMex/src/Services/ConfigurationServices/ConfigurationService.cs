/*
 * Returns the app configuration, read through Config.FromLocalResourceFile on every call, without
 * caching.
 */
using PelteMex.Operations;

namespace PelteMex.Services.ConfigurationServices
{
    public class ConfigurationService : IConfigurationService
    {
        public Config GetConfiguration()
        {
            return Config.FromLocalResourceFile();
        }
    }
}

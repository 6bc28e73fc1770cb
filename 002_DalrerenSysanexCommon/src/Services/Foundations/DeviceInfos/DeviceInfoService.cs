/*
 * Returns the client record for this device, reading the first stored client and, when none
 * exists, building one from the device info broker. A new client is saved only once the secure
 * store holds a credential for its id, and that credential supplies its user id. All failures
 * leave through TryCatch, wrapped in DeviceInfoServiceException.
 */
using Microsoft.EntityFrameworkCore;
using Dalreren.Sysanex.Common.Brokers.DateTimes;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.DeviceInfos.Exceptions;
using System;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Services.Foundations.DeviceInfos
{
    internal class DeviceInfoService : IDeviceInfoService
    {
        private readonly IDateTimeBroker dateTimeBroker;
        private readonly IDeviceInfoBroker deviceInfoBroker;
        private readonly ISysaNexStorageBroker storageBroker;
        private readonly ISecureStorageBroker secureStorageBroker;

        public DeviceInfoService(
            IDateTimeBroker dateTimeBroker,
            IDeviceInfoBroker deviceInfoBroker,
            ISysaNexStorageBroker storageBroker,
            ISecureStorageBroker secureStorageBroker)
        {
            this.dateTimeBroker = dateTimeBroker;
            this.deviceInfoBroker = deviceInfoBroker;
            this.storageBroker = storageBroker;
            this.secureStorageBroker = secureStorageBroker;
        }

        public Task<Client> GetCurrentClientAsync() => TryCatch(async () =>
        {
            // No ordering is applied, so if several clients are stored, any one of them may come
            // back. An empty table yields null, which leads to creation.
            Client client = await this.storageBroker.SelectAllClients().FirstOrDefaultAsync().ConfigureAwait(false);

            return client ?? await CreateClientAsync();
        });

        private async Task<Client> CreateClientAsync()
        {
            Client currentClient = this.deviceInfoBroker.GetCurrentClient();

            // If no credential exists yet for this client, the client is returned without being
            // inserted, and the next call tries creation again.
            var bionicCredential = await this.secureStorageBroker.SelectBionicCredentialAsync(currentClient.Id).ConfigureAwait(false);
            // The creation time is stamped before the credential check, so even an unsaved client
            // is returned with one. Only the clock time is kept; .DateTime drops the offset.
            currentClient.Created = this.dateTimeBroker.GetCurrentDateTimeOffset().DateTime;
            if (bionicCredential == null)
            {
                return currentClient;
            }

            // A saved client is always linked to whichever user the credential names as current.
            currentClient.UserId = bionicCredential.CurrentUserId;

            await this.storageBroker.InsertClientAsync(currentClient);
            return currentClient;
        }

        /// <summary>
        /// Any exception from the wrapped work, including storage and secure-storage failures, is
        /// rethrown as DeviceInfoServiceException. Its inner FailedDeviceInfoServiceException
        /// carries the original, so callers need to catch only one type.
        /// </summary>
        private static async Task<Client> TryCatch(ReturningClientFunction returningClientFunction)
        {
            try
            {
                return await returningClientFunction.Invoke().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new DeviceInfoServiceException(new FailedDeviceInfoServiceException(exception));
            }
        }

        private delegate Task<Client> ReturningClientFunction();
    }
}

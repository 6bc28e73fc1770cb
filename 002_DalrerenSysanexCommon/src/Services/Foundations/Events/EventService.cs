/*
 * Records an application event in local storage, tagged with the device's client id, the
 * configured app and, when one can be found, the current user. The user is found by reading the
 * credential for the client id from secure storage and then the stored user it names. A missing
 * credential or user leaves UserId null rather than failing. Any exception is wrapped by TryCatch
 * into EventServiceException.
 */
using Dalreren.Sysanex.Common.Brokers.DateTimes;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Events.Exceptions;
using System;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;

namespace Dalreren.Sysanex.Common.Services.Foundations.Events
{
    internal class EventService : IEventService
    {
        private readonly IDateTimeBroker dateTimeBroker;
        private readonly ISysaNexStorageBroker storageBroker;
        private readonly ISecureStorageBroker secureStorageBroker;
        private readonly IDeviceInfoBroker deviceInfoBroker;
        private readonly CloudApiConfiguration cloudApiConfiguration;

        public EventService(
            IDateTimeBroker dateTimeBroker, 
            ISysaNexStorageBroker storageBroker, 
            ISecureStorageBroker secureStorageBroker, 
            IDeviceInfoBroker deviceInfoBroker,
            CloudApiConfiguration cloudApiConfiguration)
        {
            this.dateTimeBroker = dateTimeBroker;
            this.storageBroker = storageBroker;
            this.secureStorageBroker = secureStorageBroker;
            this.deviceInfoBroker = deviceInfoBroker;
            this.cloudApiConfiguration = cloudApiConfiguration;
        }

        /// <summary>
        /// errCode is optional and stored as given, null when omitted. eventType is stored as its
        /// integer value, so renumbering ClientEventType members changes what existing rows mean.
        /// </summary>
        public Task<Event> LogEventAsync(ClientEventType eventType, string eventDescription, string errCode = null) =>
        TryCatch(async () =>
        {
            string clientId = this.deviceInfoBroker.GetCurrentClientId();
            string userId = null;

            var bionicCredential = await this.secureStorageBroker.SelectBionicCredentialAsync(clientId).ConfigureAwait(false);

            if (bionicCredential != null)
            {
                User user = await this.storageBroker.SelectUserByIdAsync(bionicCredential.CurrentUserId).ConfigureAwait(false);
                // If the credential names a user that is not in storage, user is null and the
                // event is still logged, without a user.
                userId = user?.Id;
            }

            // One reading of the clock serves both Created and SyncedAt, so the two fields start
            // out equal.
            DateTime createdDate = dateTimeBroker.GetCurrentDateTimeOffset().DateTime;

            var eventToCreate = new Event
            {
                Id = Guid.NewGuid().ToString(),
                What = eventDescription,
                Created = createdDate,
                SyncedAt = createdDate,
                EventTypeId = (int)eventType,
                UserId = userId,
                ClientId = clientId,
                AppId = cloudApiConfiguration.App,
                ErrCode = errCode,
            };

            return await this.storageBroker.InsertEventAsync(eventToCreate).ConfigureAwait(false);
        });

        /// <summary>
        /// Every exception from the wrapped work, storage and secure storage included, is rethrown
        /// as EventServiceException around FailedEventServiceException, which keeps the original as
        /// its inner exception.
        /// </summary>
        private static async Task<Event> TryCatch(ReturningEventFunction returningEventFunction)
        {
            try
            {
                return await returningEventFunction.Invoke().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw new EventServiceException(new FailedEventServiceException(exception));
            }
        }

        private delegate Task<Event> ReturningEventFunction();
    }
}

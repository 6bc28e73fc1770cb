/*
 * Declares publish/subscribe for firmware updates, keyed by a recipient object. One event carries
 * a firmware revision string for app mode and the other a whole Firmware model.
 */
using Dalreren.Sysanex.Common.Models;

namespace PelteMex.Brokers.EventMessages
{
    public interface IEventMessageBroker
    {
        /// <summary>
        /// Receives the revision string from PublishDeviceAppModeFirmwareEvent.
        /// </summary>
        void RegisterFirmwareAppModeEventHandler(object recipient, Action<string> firmwareEventHandler);
        void RegisterFirmwareEventHandler(object recipient, Action<Firmware> firmwareEventHandler);
        void RegisterFirmwareAsyncEventHandler(object recipient, Func<Firmware, Task> firmwareAsyncEventHandler);
        /// <summary>
        /// Takes only the recipient, so it identifies handlers by the object passed at
        /// registration.
        /// </summary>
        void DeregisterFirmwareEventHandler(object recipient);
        void PublishDeviceAppModeFirmwareEvent(string firmwareRevision);
        void PublishFirmwareEvent(Firmware firmware);
    }
}

/*
 * Wraps the CommunityToolkit messengers so app code can publish and receive firmware events
 * without touching the messenger types. Private generic helpers register handlers on either the
 * shared weak-reference messenger or the shared strong-reference messenger, with or without a
 * channel token. The public firmware methods go through the weak default-channel helpers. A
 * publisher reaches a handler only when both use the same messenger, the same message type and the
 * same channel.
 */
using CommunityToolkit.Mvvm.Messaging;
using PelteMex.Resources.Definitions;
using PelteMex.Services;
using Firmware = Dalreren.Sysanex.Common.Models.Firmware;

namespace PelteMex.Brokers.EventMessages
{
    public class EventMessageBroker : IEventMessageBroker
    {
        /// <summary>
        /// Both fields hold the library's process-wide Default instances, so every broker and any
        /// other code using Default share one set of registrations.
        /// </summary>
        WeakReferenceMessenger weakReferenceMessenger;
        /// <summary>
        /// Registrations here keep the recipient alive until it is unregistered, unlike the weak
        /// messenger, which lets a collected recipient drop out on its own.
        /// </summary>
        StrongReferenceMessenger strongReferenceMessenger;

        public EventMessageBroker()
        {
            weakReferenceMessenger = WeakReferenceMessenger.Default;
            strongReferenceMessenger = StrongReferenceMessenger.Default;
        }

        /// <summary>
        /// Registers on the default channel. The wrapper discards the recipient argument the
        /// messenger passes in, so the handler gets only the message. Registering the same
        /// recipient twice for the same message type and channel makes the messenger throw
        /// InvalidOperationException.
        /// </summary>
        void RegisterMessageHandler<TMessage>(object recipient, Action<TMessage> eventHandler)
            where TMessage : class
        {
            weakReferenceMessenger.Register<TMessage>(recipient,
                (object sender, TMessage message) =>
                {
                    eventHandler.Invoke(message);
                });
        }

        void RegisterStrongMessageHandler<TMessage>(object recipient, Action<TMessage> eventHandler)
            where TMessage : class
        {
            strongReferenceMessenger.Register<TMessage>(recipient,
                (object sender, TMessage message) =>
                {
                    eventHandler.Invoke(message);
                });
        }

        /// <summary>
        /// The messenger's handler delegate returns void, so this async lambda is not awaited: Send
        /// returns once the handler reaches its first incomplete await, and later work runs while
        /// the publisher moves on. Only messages sent with an equal channelId reach it.
        /// </summary>
        void RegisterAsyncMessageHandler<TMessage, TChannel>(object recipient, TChannel channelId, Func<TMessage, Task> asyncEventHandler)
            where TMessage : class where TChannel : IEquatable<TChannel>
        {
            weakReferenceMessenger.Register(recipient, channelId,
                async (object sender, TMessage message) =>
                {
                    await asyncEventHandler(message);
                });
        }

        void RegisterStrongAsyncMessageHandler<TMessage, TChannel>(object recipient, TChannel channelId, Func<TMessage, Task> asyncEventHandler)
            where TMessage : class where TChannel : IEquatable<TChannel>
        {
            strongReferenceMessenger.Register(recipient, channelId,
                async (object sender, TMessage message) =>
                {
                    await asyncEventHandler(message);
                });
        }

        void RegisterAsyncMessageHandler<TMessage>(object recipient, Func<TMessage, Task> asyncEventHandler)
            where TMessage : class
        {
            weakReferenceMessenger.Register(recipient,
                async (object sender, TMessage message) =>
                {
                    await asyncEventHandler(message);
                });
        }

        void RegisterStrongAsyncMessageHandler<TMessage>(object recipient, Func<TMessage, Task> asyncEventHandler)
            where TMessage : class
        {
            strongReferenceMessenger.Register(recipient,
                async (object sender, TMessage message) =>
                {
                    await asyncEventHandler(message);
                });
        }

        /// <summary>
        /// Removes only the registration for this message type on this channel token; the
        /// default-channel registration and other channels remain.
        /// </summary>
        void DeregisterMessageHandler<TMessage, TChannel>(object recipient, TChannel channelId)
            where TMessage : class where TChannel : IEquatable<TChannel>
        {
            weakReferenceMessenger.Unregister<TMessage, TChannel>(recipient, channelId);
        }

        void DeregisterStrongMessageHandler<TMessage, TChannel>(object recipient, TChannel channelId)
            where TMessage : class where TChannel : IEquatable<TChannel>
        {
            strongReferenceMessenger.Unregister<TMessage, TChannel>(recipient, channelId);
        }

        /// <summary>
        /// Removes the default-channel TMessage handler from the strong messenger; until this runs,
        /// the messenger keeps the recipient alive.
        /// </summary>
        void DeregisterStrongMessageHandler<TMessage>(object recipient)
            where TMessage : class
        {
            strongReferenceMessenger.Unregister<TMessage>(recipient);
        }

        void DeregisterMessageHandler<TMessage>(object recipient)
            where TMessage : class
        {
            weakReferenceMessenger.Unregister<TMessage>(recipient);
        }

        /// <summary>
        /// Delivers synchronously to every weak default-channel recipient of exactly TMessage;
        /// recipients registered on a channel token do not get it.
        /// </summary>
        void PublishMessage<TMessage>(TMessage message)
            where TMessage : class
        {
            weakReferenceMessenger.Send(message);
        }

        /// <summary>
        /// Reaches only handlers registered with a string token equal to channelId.
        /// </summary>
        void PublishMessage<TMessage>(TMessage message, string channelId)
            where TMessage : class
        {
            weakReferenceMessenger.Send<TMessage, string>(message, channelId);
        }

        void PublishStrongMessage<TMessage>(TMessage message)
            where TMessage : class
        {
            strongReferenceMessenger.Send<TMessage>(message);
        }

        void PublishStrongMessage<TMessage>(TMessage message, string channelId)
            where TMessage : class
        {
            strongReferenceMessenger.Send<TMessage, string>(message, channelId);
        }

        /// <summary>
        /// Checks one message type on one channel token only; a default-channel registration does
        /// not count.
        /// </summary>
        bool IsRegistered<TMessage, TChannel>(object recipient, TChannel channelId)
            where TMessage : class where TChannel : IEquatable<TChannel>
        {
            return weakReferenceMessenger.IsRegistered<TMessage, TChannel>(recipient, channelId);
        }

        bool IsRegisteredStrong<TMessage, TChannel>(object recipient, TChannel channelId)
            where TMessage : class where TChannel : IEquatable<TChannel>
        {
            return strongReferenceMessenger.IsRegistered<TMessage, TChannel>(recipient, channelId);
        }

        public void RegisterFirmwareAppModeEventHandler(object recipient, Action<string> firmwareEventHandler)
        {
            // This registers for plain string messages. It therefore receives every string
            // published on the default weak channel, such as from PublishDeviceAppModeFirmwareEvent.
            RegisterMessageHandler(recipient, firmwareEventHandler);
        }

        public void RegisterFirmwareEventHandler(object recipient, Action<Firmware> firmwareEventHandler)
        {
            // A recipient can hold one Firmware handler on this channel, so calling this and
            // RegisterFirmwareAsyncEventHandler for the same recipient throws on the second call.
            RegisterMessageHandler(recipient, firmwareEventHandler);
        }

        public void RegisterFirmwareAsyncEventHandler(object recipient, Func<Firmware, Task> firmwareAsyncEventHandler)
        {
            RegisterAsyncMessageHandler(recipient, firmwareAsyncEventHandler);
        }

        public void DeregisterFirmwareEventHandler(object recipient)
        {
            // Removes the recipient's Firmware handler, sync or async, but leaves any string
            // handler from RegisterFirmwareAppModeEventHandler in place.
            DeregisterMessageHandler<Firmware>(recipient);
        }

        public void PublishDeviceAppModeFirmwareEvent(string firmwareRevision)
        {
            // Sends the revision as a bare string on the weak default channel, so Firmware-typed
            // handlers do not receive it.
            PublishMessage(firmwareRevision);
        }

        public void PublishFirmwareEvent(Firmware firmware)
        {
            // The Firmware object is sent, so Firmware-typed handlers receive it and string
            // recipients do not.
            PublishMessage(firmware);
        }
    }
}

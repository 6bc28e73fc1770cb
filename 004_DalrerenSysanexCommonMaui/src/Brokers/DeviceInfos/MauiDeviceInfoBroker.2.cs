/*
 * Describes the running device for the shared Client model. Its ID comes from the Windows
 * publisher-scoped system ID when one exists.
 */
using Microsoft.Maui.Devices;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Models;
using System;
using System.Security.Cryptography;
using Windows.Storage.Streams;
using Windows.System.Profile;

namespace Dalreren.Sysanex.Common.Maui.Brokers.DeviceInfos
{
    internal class MauiDeviceInfoBroker : IDeviceInfoBroker
    {
        public string GetCurrentClientId() =>
            GetDeviceId();

        public Client GetCurrentClient() => new Client
        {
            Id = GetDeviceId(),
            Manufacturer = DeviceInfo.Current.Manufacturer,
            Model = DeviceInfo.Current.Model,
            Idiom = DeviceInfo.Current.Idiom.ToString(),
            Platform = DeviceInfo.Current.Platform.ToString(),
            OSVersion = DeviceInfo.Current.Version.ToString()
        };

        public bool IsScreenLocked() =>
            GetIsScreenLocked();

        private static string GetDeviceId()
        {
            SystemIdentificationInfo sysIdInfo = SystemIdentification.GetSystemIdForPublisher();

            // Without a system ID the device name is used instead, so the ID is then neither
            // hashed nor of fixed length.
            if (sysIdInfo.Source == SystemIdentificationSource.None)
            {
                return DeviceInfo.Name;
            }

            IBuffer buffer = sysIdInfo.Id;

            using (var dataReader = DataReader.FromBuffer(buffer))
            {
                byte[] bytes = new byte[buffer.Length];
                dataReader.ReadBytes(bytes);
                // SHA-256 gives 32 bytes, which Base64 turns into 44 characters ending in one '='.
                // Trimming that leaves 43, and Substring keeps the first 36.
                return Convert.ToBase64String(SHA256.HashData(bytes)).TrimEnd('=').Substring(0,36);
            }

        }

        public static bool GetIsScreenLocked()
        {
            return false;
        }
    }
}

/*
 * Describes the running device for the shared client model. It builds a stable client identifier
 * from the Windows publisher-scoped system ID and copies manufacturer, model, idiom, platform and
 * OS version from MAUI's device info. The ID is recomputed on every call.
 */
using System;
using System.Security.Cryptography;
using Windows.Storage.Streams;
using Windows.System.Profile;
using Dalreren.Sysanex.Common.Brokers.DeviceInfos;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Maui.Brokers.DeviceInfos;

internal class MauiDeviceInfoBroker : IDeviceInfoBroker
{
    public string GetCurrentClientId()
    {
        return GetDeviceId();
    }
    
    public Client GetCurrentClient()
    {
        return new Client
        {
            Id = GetDeviceId(),
            Manufacturer = Microsoft.Maui.Devices.DeviceInfo.Current.Manufacturer,
            Model = Microsoft.Maui.Devices.DeviceInfo.Current.Model,
            Idiom = Microsoft.Maui.Devices.DeviceInfo.Current.Idiom.ToString(),
            Platform = Microsoft.Maui.Devices.DeviceInfo.Current.Platform.ToString(),
            OSVersion = Microsoft.Maui.Devices.DeviceInfo.Current.Version.ToString()
        };
    }

    public bool IsScreenLocked()
    {
        return GetIsScreenLocked();
    }

    static string GetDeviceId()
    {
        SystemIdentificationInfo sysIdInfo = SystemIdentification.GetSystemIdForPublisher();
        // When Windows reports no system ID source, the device name is returned instead, so the
        // identifier has a different form on such machines.
        if (sysIdInfo.Source == SystemIdentificationSource.None)
        {
            return Microsoft.Maui.Devices.DeviceInfo.Name;
        }
        else
        {
            IBuffer sysIdBuffer = sysIdInfo.Id;
            using var dataReader = DataReader.FromBuffer(sysIdBuffer);
            var bytes = new byte[sysIdBuffer.Length];
            dataReader.ReadBytes(bytes);
            // SHA-256 yields 32 bytes, which Base64 encodes as 44 characters ending in one '='.
            // Trimming leaves 43 characters, and the range keeps the first 36.
            return Convert.ToBase64String(SHA256.HashData(bytes)).TrimEnd('=')[..36];
        }
    }

    /// <summary>
    /// Always reports false; nothing on the platform is queried.
    /// </summary>
    public static bool GetIsScreenLocked()
    {
        return false;
    }
}

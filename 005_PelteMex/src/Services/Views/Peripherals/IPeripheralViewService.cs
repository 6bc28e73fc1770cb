/*
 * Declares the view-layer contract over peripherals: saving them, reading battery level and
 * firmware releases, disconnecting and running operation collections. Two synchronous methods
 * build PeripheralOperationView objects, one for a firmware update and one for a reboot into a
 * given app mode.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Operations;
using System;
using System.Threading.Tasks;

namespace PelteMex.Services.Views.Peripherals
{
    public interface IPeripheralViewService
    {
        Task UpsertPeripheralAsync(Peripheral peripheral);
        Task<int> GetBatteryLevelAsync(PeripheralView peripheralView);
        Task<FirmwareRelease> GetFirmwareReleaseAsync(string firmwareReleaseId);
        Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralView peripheralView);
        Task DisconnectPeripheralViewAsync(PeripheralView peripheralView);
        /// <summary>
        /// Progress is passed to the callback as a double and a string while the collection runs.
        /// </summary>
        Task RunOperationCollectionAsync(PeripheralView peripheralView, OperationCollection operationCollection, Action<double, string> onProgressChanged);
        PeripheralOperationView GetUpdateFirmwareOperationView(PeripheralView peripheralView, FirmwareRelease newFirmwareRelease, bool firmwareAlreadyUpToDate);
        PeripheralOperationView GetRebootOperationView(PeripheralAppMode peripheralAppMode);
    }
}

/*
 * Connects peripheral views to the hardware adapter broker, the stored peripheral records and the
 * localization service. Firmware release lookup reads the stored peripheral, maps it to a
 * peripheral type and loads that type's bundled firmware files from the app package. Battery reads
 * and operation runs first connect through the adapter broker with the view's id and pin code.
 * Disconnect acts only on a peripheral already in the connected list. The operation-view builders
 * take an operation collection from KnownOperationCollections and turn its text keys into
 * localized strings for display.
 */
using Microsoft.Maui.Storage;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Models.Services.Foundations.Peripherals;
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Operations;
using PelteMex.Services.Foundations.Peripherals;
using Dalreren.Sysanex.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Services.Foundations.Localizations;
using System.IO;

namespace PelteMex.Services.Views.Peripherals
{
    public class PeripheralViewService : IPeripheralViewService
    {
        private readonly IPeripheralAdapterBroker peripheralAdapterBroker;
        private readonly IPeripheralService peripheralService;
        private readonly ILocalizationService localizationService;

        public PeripheralViewService(IPeripheralAdapterBroker peripheralAdapterBroker, IPeripheralService peripheralService, ILocalizationService localizationService)
        {
            this.peripheralAdapterBroker = peripheralAdapterBroker;
            this.peripheralService = peripheralService;
            this.localizationService = localizationService;
        }


        public async ValueTask UpsertPeripheralAsync(Peripheral peripheral) =>
            await peripheralService.UpsertPeripheralAsync(peripheral);

        /// <summary>
        /// Throws ArgumentNullException when the view's id has no stored record, and returns null
        /// for the types that get no bundled release.
        /// </summary>
        public async ValueTask<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralView peripheralView)
        {
            var peripheral = await peripheralService.GetPeripheralByIdAsync(peripheralView.Id) ?? throw new ArgumentNullException($"Peripheral {peripheralView.Id} not found in db");
            var peripheralType = peripheral.FromPeripheral();
            if (peripheralType == PeripheralType.Prevail)
                return null;

            if (peripheralType is PeripheralType.Delegate or PeripheralType.Mobile or PeripheralType.Hybrid)
                return null;

            // Bundled firmware files per type: Navii has one file and PowerKnee has two; any other
            // type gets an empty array.
            var files = peripheralType switch
            {
                PeripheralType.Navii => ["RKK4.MMR.01.07.017-58903a1.hex"],
                PeripheralType.PowerKnee => ["PKK3.MMR.03.03.150.hex", "PKK3.MDR.03.03.014.hex"],
                _ => Array.Empty<string>()
            };

            var latestFirmwares = new List<Firmware>();
            foreach (var file in files)
            {
                // Each file is opened from the app package and copied fully into memory, because
                // Firmware.FromFile takes the file name together with the complete byte array.
                using var stream = await FileSystem.OpenAppPackageFileAsync(file);
                using MemoryStream memoryStream = new MemoryStream();
                await stream.CopyToAsync(memoryStream);
                var firmware = Firmware.FromFile(file, memoryStream.ToArray());
                latestFirmwares.Add(firmware);
            }

            // Version fields come from the first file only, so every type that gets this far needs
            // at least one file in the table above; an empty list would make the [0] index throw.
            // For PowerKnee, the first listed file supplies the version, and Patch takes the
            // firmware's Revision value.
            return new FirmwareRelease
            {
                PeripheralType = peripheralType,
                Major = latestFirmwares[0].Major,
                Minor = latestFirmwares[0].Minor,
                Patch = latestFirmwares[0].Revision,
                Firmwares = latestFirmwares
            };
        }

        public async ValueTask<int> GetBatteryLevelAsync(PeripheralView peripheralView)
        {
            // Connecting returns the peripheral whose Id is then used for the battery read, so
            // every read follows a connect attempt made with the view's pin code.
            var peripheral = await peripheralAdapterBroker.ConnectToPeripheralByIdAsync(peripheralView.Id, peripheralView.PinCode);

            return await peripheralAdapterBroker.ReadBatteryForPeripheralByIdAsync(peripheral.Id);
        }

        public async ValueTask RunOperationCollectionAsync(PeripheralView peripheralView,
            OperationCollection operationCollection, Action<double, string> onProgressChanged)
        {
            var peripheral = await peripheralAdapterBroker.ConnectToPeripheralByIdAsync(peripheralView.Id, peripheralView.PinCode);
            // The view's pin code is copied onto the connected peripheral so that the operations
            // receive it along with the peripheral.
            peripheral.PinCode = peripheralView.PinCode;

            await operationCollection.RunAllOperationsAsync(peripheral, onProgressChanged);
        }

        public async ValueTask DisconnectPeripheralViewAsync(PeripheralView peripheralView)
        {
            // Looks only among currently connected peripherals; if none matches the view's id, the
            // method finishes without doing anything.
            var peripheral = peripheralAdapterBroker.GetAllConnectedPeripherals().FirstOrDefault(p => p.Id == peripheralView.Id);
            if (peripheral is not null)
            {
                await peripheralAdapterBroker.DisconnectPeripheralAsync(peripheral);
            }
        }

        public PeripheralOperationView GetUpdateFirmwareOperationView(PeripheralView peripheralView, FirmwareRelease newFirmwareRelease, bool firmwareAlreadyUpToDate)
        {
            var operationCollection = KnownOperationCollections.UpdateFirmwareCollection(
                peripheralView.AppInfo,
                peripheralView.Firmwares,
                newFirmwareRelease);

            var peripheralOperationView = MapToPeripheralOperationView(operationCollection);
            // When the firmware is already up to date, the view is disabled and its subtitle says
            // so; otherwise the subtitle shows the new release version.
            peripheralOperationView.Disabled = firmwareAlreadyUpToDate;
            peripheralOperationView.SubTitle = firmwareAlreadyUpToDate
                ? string.Format(localizationService.GetLocalizedString("firmware_already_up_to_date"))
                : string.Format(localizationService.GetLocalizedString("new_version"), newFirmwareRelease.Version);
            // Overwrites the CompletedMessage set by the mapping with a localized message that
            // includes the new version.
            peripheralOperationView.CompletedMessage = string.Format(localizationService.GetLocalizedString("updated_to_new_version"), newFirmwareRelease.Version);

            return peripheralOperationView;
        }

        public PeripheralOperationView GetRebootOperationView(PeripheralAppMode peripheralAppMode)
        {
            // Only Bootloader mode maps to a reboot collection; any other mode throws
            // ArgumentException.
            var operationCollection = peripheralAppMode switch
            {
                PeripheralAppMode.Bootloader =>
                    KnownOperationCollections.RebootToMainCollection(),
                _ => throw new ArgumentException($"Invalid reboot mode: {peripheralAppMode}")
            };

            var peripheralOperationView = MapToPeripheralOperationView(operationCollection);
            // Reboot views are built with Validatable set to false.
            peripheralOperationView.Validatable = false;

            return peripheralOperationView;
        }

        /// <summary>
        /// Each text field of the collection is treated as a localization key and resolved through
        /// the localization service. The collection itself is attached to the view as well.
        /// </summary>
        private PeripheralOperationView MapToPeripheralOperationView(OperationCollection operationCollection)
        {
            return new PeripheralOperationView
            {
                Title = localizationService.GetLocalizedString(operationCollection.Title),
                Description = localizationService.GetLocalizedString(operationCollection.Description),
                InProgressMessage = localizationService.GetLocalizedString(operationCollection.InProgressMessage),
                CompletedTitle = localizationService.GetLocalizedString(operationCollection.CompletedTitle),
                CompletedMessage = localizationService.GetLocalizedString(operationCollection.CompletedMessage),
                ErrorTitle = localizationService.GetLocalizedString(operationCollection.ErrorTitle),
                ErrorMessage = localizationService.GetLocalizedString(operationCollection.ErrorMessage),
                OperationCollection = operationCollection
            };
        }
    }
}

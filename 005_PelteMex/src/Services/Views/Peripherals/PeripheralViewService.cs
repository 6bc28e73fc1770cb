/*
 * Serves peripheral screens by combining stored peripherals, cloud firmware releases, the
 * peripheral adapter for connections and the localization service for display text.
 * Connection-based methods connect by id and pin code before reading the battery or running an
 * operation collection. Operation views are built from known operation collections, whose string
 * fields are used as localization keys when mapped. They are then adjusted per case, such as
 * disabling a firmware update that is already installed.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Brokers.PeripheralAdapters;
using PelteMex.Models.Services.Views.Peripherals;
using PelteMex.Operations;
using PelteMex.Services.Foundations.CloudApis;
using PelteMex.Services.Foundations.Localizations;
using PelteMex.Services.Foundations.Peripherals;
using PelteMex.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PelteMex.Services.Views.Peripherals;

public class PeripheralViewService : IPeripheralViewService
{
    private readonly ICloudApiService cloudApiService;
    private readonly IPeripheralAdapterBroker peripheralAdapterBroker;
    private readonly IPeripheralService peripheralService;
    private readonly ILocalizationService localizationService;

    public PeripheralViewService(
        ICloudApiService cloudApiService,
        IPeripheralAdapterBroker peripheralAdapterBroker,
        IPeripheralService peripheralService,
        ILocalizationService localizationService)
    {
        this.cloudApiService = cloudApiService;
        this.peripheralAdapterBroker = peripheralAdapterBroker;
        this.peripheralService = peripheralService;
        this.localizationService = localizationService;
    }

    public async Task UpsertPeripheralAsync(Peripheral peripheral)
    {
        await this.peripheralService.UpsertPeripheralAsync(peripheral);
    }

    public async Task<FirmwareRelease> GetFirmwareReleaseAsync(string firmwareReleaseId)
    {
        return await this.cloudApiService.GetFirmwareReleaseAsync(firmwareReleaseId);
    }

    /// <summary>
    /// Requires the peripheral to be stored already. Its stored record, not the view, decides the
    /// peripheral type sent to the cloud.
    /// </summary>
    public async Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(PeripheralView peripheralView)
    {
        var peripheral = await this.peripheralService.GetPeripheralByIdAsync(peripheralView.Id)
            ?? throw new ArgumentNullException($"Peripheral {peripheralView.Id} not found in db");

        var peripheralType = peripheral.FromPeripheral();

        // For the four types listed, no cloud call is made and null is returned, so callers must
        // handle a null release.
        return peripheralType switch
        {
            PeripheralType.Unknown
            or PeripheralType.Proprio
            or PeripheralType.PowerAnkle
            or PeripheralType.WalkActive
                => null,
            _ => await this.cloudApiService.GetLatestFirmwareReleaseAsync(peripheralType)
        };
    }

    /// <summary>
    /// Connects first, then reads the battery using the id of the peripheral the adapter returned.
    /// </summary>
    public async Task<int> GetBatteryLevelAsync(PeripheralView peripheralView)
    {
        var connectedPeripheral = await this.peripheralAdapterBroker.ConnectToPeripheralByIdAsync(peripheralView.Id, peripheralView.PinCode);

        return await this.peripheralAdapterBroker.ReadBatteryForPeripheralByIdAsync(connectedPeripheral.Id);
    }

    public async Task RunOperationCollectionAsync(PeripheralView peripheralView, OperationCollection operationCollection, Action<double, string> onProgressChanged)
    {
        var connectedPeripheral = await this.peripheralAdapterBroker.ConnectToPeripheralByIdAsync(peripheralView.Id, peripheralView.PinCode);
        // The pin code from the view is copied onto the connected peripheral before the operations
        // run against it.
        connectedPeripheral.PinCode = peripheralView.PinCode;

        await operationCollection.RunAllOperationsAsync(connectedPeripheral, onProgressChanged);
    }

    /// <summary>
    /// Only a peripheral the adapter currently lists as connected is disconnected; otherwise
    /// nothing happens.
    /// </summary>
    public async Task DisconnectPeripheralViewAsync(PeripheralView peripheralView)
    {
        var connectedPeripheral = this.peripheralAdapterBroker.GetAllConnectedPeripherals()
            .FirstOrDefault(p => p.Id == peripheralView.Id);

        if (connectedPeripheral is not null)
        {
            await this.peripheralAdapterBroker.DisconnectPeripheralAsync(connectedPeripheral);
        }
    }

    public PeripheralOperationView GetUpdateFirmwareOperationView(PeripheralView peripheralView, FirmwareRelease newFirmwareRelease, bool isLatestRelease = false)
    {
        var operationCollection = KnownOperationCollections
            .UpdateFirmwareCollection(peripheralView.AppInfo, peripheralView.Firmwares, newFirmwareRelease);

        // Tags the operation as a limited release with a key that MapToPeripheralOperationView
        // later localizes.
        if (!isLatestRelease)
        {
            operationCollection.TagTitle = "limited_release";
        }

        var operationView = this.MapToPeripheralOperationView(operationCollection);

        // Up to date means every firmware in the new release has a firmware of the same type and
        // version in the view, unless ForceUpdate is set. Example: release {A 2.0, B 3.0} against
        // view {A 2.0, B 3.0} is up to date, while view {A 2.0, B 2.9} is not. A release with no
        // firmwares counts as up to date, because All is true on an empty sequence.
        var alreadyUpToDate =
            !AppSettings.Default.ForceUpdate &&
            newFirmwareRelease.Firmwares.All(firmware =>
                peripheralView.Firmwares.Any(latestFirmware =>
                    firmware.Type == latestFirmware.Type &&
                    firmware.Version == latestFirmware.Version));

        operationView.Disabled = alreadyUpToDate;
        operationView.SubTitle = alreadyUpToDate
            ? string.Format(this.localizationService.GetLocalizedString("firmware_already_up_to_date"))
            : string.Format(this.localizationService.GetLocalizedString("new_version"), newFirmwareRelease.Version);
        // Replaces the completed message set during mapping with one that includes the new release
        // version.
        operationView.CompletedMessage =
            string.Format(this.localizationService.GetLocalizedString("updated_to_new_version"),
                newFirmwareRelease.Version);

        return operationView;
    }

    /// <summary>
    /// Only Main is supported; any other mode throws ArgumentException.
    /// </summary>
    public PeripheralOperationView GetRebootOperationView(PeripheralAppMode peripheralAppMode)
    {
        var operationCollection = (peripheralAppMode) switch
        {
            PeripheralAppMode.Main => KnownOperationCollections.RebootToMainCollection(),
            _ => throw new ArgumentException($"Invalid reboot mode: {peripheralAppMode}"),
        };

        var operationView = this.MapToPeripheralOperationView(operationCollection);
        // Reboot views turn Validatable off; the update view leaves it as PeripheralOperationView
        // sets it.
        operationView.Validatable = false;

        return operationView;
    }

    /// <summary>
    /// Every text field except Description is treated as a localization key, and Description is
    /// looked up only when TranslateDescription is set. TagTitle and MinorTitle become null when
    /// empty. A non-empty MinorTitle is not looked up itself but inserted into the localized
    /// released_on_date format. The source collection is kept on the view.
    /// </summary>
    private PeripheralOperationView MapToPeripheralOperationView(OperationCollection operationCollection)
    {
        return new PeripheralOperationView
        {
            // convert the strings to localized strings
            Title = this.localizationService.GetLocalizedString(operationCollection.Title),
            Description = operationCollection.TranslateDescription ?
                this.localizationService.GetLocalizedString(operationCollection.Description) :
                operationCollection.Description,
            InProgressMessage = this.localizationService.GetLocalizedString(operationCollection.InProgressMessage),
            CompletedTitle = this.localizationService.GetLocalizedString(operationCollection.CompletedTitle),
            CompletedMessage = this.localizationService.GetLocalizedString(operationCollection.CompletedMessage),
            TagTitle = !string.IsNullOrEmpty(operationCollection.TagTitle)
                ? this.localizationService.GetLocalizedString(operationCollection.TagTitle)
                : null,
            ErrorTitle = this.localizationService.GetLocalizedString(operationCollection.ErrorTitle),
            ErrorMessage = this.localizationService.GetLocalizedString(operationCollection.ErrorMessage),
            MinorTitle = !string.IsNullOrEmpty(operationCollection.MinorTitle)
                ? string.Format(this.localizationService.GetLocalizedString("released_on_date"), operationCollection.MinorTitle)
                : null,

            OperationCollection = operationCollection
        };
    }
}

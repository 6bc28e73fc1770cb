/*
 * Aggregate for a bionic peripheral, built either from a model peripheral or from stored parts. It
 * holds immutable records for connection, descriptor, user configuration, versions and security,
 * plus a mutable list of settings. Every mutator except UpsertSetting swaps in a new record and
 * queues a PeripheralChangedDomainEvent, and both Create factories queue a
 * PeripheralAddedDomainEvent. Events build up in a private list until ClearDomainEvents runs, so a
 * caller that dispatches them should read DomainEvents first and clear afterwards, or the same
 * events are sent again.
 */
using Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals.Events;
using Dalreren.Sysanex.Common.Maui.SharedKernel;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

public sealed class Peripheral : IHaveDomainEvents
{
    public string Id { get; private set; } = string.Empty;
    private readonly List<PeripheralSetting> _peripheralSettings = new();
    /// <summary>
    /// The read-only wrapper sits over the live list, so callers see later upserts but cannot add
    /// or remove entries.
    /// </summary>
    public IReadOnlyList<PeripheralSetting> PeripheralSettings => _peripheralSettings.AsReadOnly();

    public ConnectionState ConnectionState { get; private set; } = new();
    public PeripheralDescriptor PeripheralDescriptor { get; private set; } = new();
    public UserConfiguration UserConfiguration { get; private set; } = new();
    public VersionInfo VersionInfo { get; private set; } = new();
    public PeripheralSecurity PeripheralSecurity { get; private set; } = new();

    /// <summary>
    /// Leaves Id empty and every part at its record defaults, and registers no event.
    /// </summary>
    public Peripheral() { }

    private Peripheral(string id, PeripheralType peripheralType)
    {
        Id = id;
        // Only the type comes from the source here, so ModelId stays null and the other parts keep
        // their defaults.
        this.PeripheralDescriptor = PeripheralDescriptor.Create(modelId: null, peripheralType: peripheralType);
    }

    private Peripheral(string id,
        ConnectionState connectionState,
        PeripheralDescriptor peripheralDescriptor,
        UserConfiguration userConfiguration,
        VersionInfo versionInfo,
        PeripheralSecurity peripheralSecurity)
    {
        Id = id;
        this.ConnectionState = connectionState;
        this.PeripheralDescriptor = peripheralDescriptor;
        this.UserConfiguration = userConfiguration;
        this.VersionInfo = versionInfo;
        this.PeripheralSecurity = peripheralSecurity;
    }

    public void UpsertSetting(string variableId, double value)
    {
        // Ids are matched case-sensitively, so "Gain" and "gain" become two separate settings. A
        // match is updated in place, and no event is raised either way.
        var variable = this._peripheralSettings.Find(x => x.VariableId.Equals(variableId, StringComparison.Ordinal));
        if (variable is not null)
        {
            variable.SetValue(value);
        }
        else
        {
            this._peripheralSettings.Add(new PeripheralSetting(variableId, value));
        }
    }

    public void Connect(DateTimeOffset at)
    {
        this.ConnectionState = this.ConnectionState.Connect(at);
        RegisterDomainEvent(new PeripheralChangedDomainEvent(Id));
    }

    public void Disonnect(DateTimeOffset at)
    {
        this.ConnectionState = this.ConnectionState.Disconnect(at);
        RegisterDomainEvent(new PeripheralChangedDomainEvent(Id));
    }

    public void UpdateVersionInfo(string? firmwareRevision, string? softwareRevision)
    {
        this.VersionInfo = this.VersionInfo.Update(firmwareRevision, softwareRevision);
        RegisterDomainEvent(new PeripheralChangedDomainEvent(Id));
    }

    public void SetPinCode(string pinCode)
    {
        this.PeripheralSecurity = PeripheralSecurity.Create(pinCode);
        RegisterDomainEvent(new PeripheralChangedDomainEvent(Id));
    }

    public void UpdateUserConfiguration(string displayName, PeripheralSide side)
    {
        // Replaces DisplayName and Side while keeping AutoConnect; each Update call returns a new
        // record.
        this.UserConfiguration = this.UserConfiguration
            .UpdateDisplayName(displayName)
            .UpdateOrientation(side);
        RegisterDomainEvent(new PeripheralChangedDomainEvent(Id));
    }

    public void UpdatePreferenceConfiguration(string displayName, bool autoConnect)
    {
        this.UserConfiguration = this.UserConfiguration
            .UpdateDisplayName(displayName)
            .UpdateAutoConnect(autoConnect);
        RegisterDomainEvent(new PeripheralChangedDomainEvent(Id));
    }

    public static Peripheral Create(Common.Models.Peripherals.Peripheral sourcePeripheral)
    {
        // Id is copied as is, and the type is derived from the source's Type and Model strings
        // through MapToPeripheralType.
        var result = new Peripheral(sourcePeripheral.Id, sourcePeripheral.MapToPeripheralType());
        result.RegisterDomainEvent(new PeripheralAddedDomainEvent(result.Id));

        return result;
    }

    public static Peripheral Create(
        string Id,
        ConnectionState ConnectionState,
        PeripheralDescriptor PeripheralDescriptor,
        UserConfiguration UserConfiguration,
        VersionInfo VersionInfo,
        PeripheralSecurity PeripheralSecurity
        )
    {
        var result = new Peripheral(Id, ConnectionState, PeripheralDescriptor, UserConfiguration, VersionInfo, PeripheralSecurity);
        result.RegisterDomainEvent(new PeripheralAddedDomainEvent(result.Id));

        return result;
    }

    /// <summary>
    /// Events pile up across calls; for example, Connect followed by UpdateVersionInfo leaves two
    /// changed events until ClearDomainEvents runs.
    /// </summary>
    private List<DomainEventBase> domainEvents = new();
    public IEnumerable<DomainEventBase> DomainEvents => domainEvents.AsReadOnly();
    public void ClearDomainEvents() => domainEvents.Clear();
    private void RegisterDomainEvent(DomainEventBase domainEvent) => domainEvents.Add(domainEvent);
}

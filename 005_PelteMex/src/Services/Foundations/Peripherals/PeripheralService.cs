using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Brokers.Storages;
using System.Threading.Tasks;
using System;

namespace PelteMex.Services.Foundations.Peripherals;

public class PeripheralService : IPeripheralService
{
    private readonly IStorageBroker storageBroker;

    public PeripheralService(IStorageBroker storageBroker)
    {
        this.storageBroker = storageBroker;
    }

    public async ValueTask<Peripheral> GetPeripheralByIdAsync(string peripheralId)
    {
        return await this.storageBroker.SelectPeripheralByIdAsync(peripheralId);
    }

    /// <summary>
    /// Inserts when no row has this id, otherwise updates. Created is set to the current UTC time
    /// when the peripheral is first stored; updates keep the stored creation time.
    /// </summary>
    public async ValueTask UpsertPeripheralAsync(Peripheral peripheral)
    {
        var existingPeripheral = await this.storageBroker.SelectPeripheralByIdAsync(peripheral.Id);

        peripheral.Created = existingPeripheral?.Created ?? DateTime.UtcNow;

        if (existingPeripheral is null)
        {
            await this.storageBroker.InsertPeripheralAsync(peripheral);
        }
        else
        {
            await this.storageBroker.UpdatePeripheralAsync(peripheral);
        }
    }
}

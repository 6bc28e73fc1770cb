/*
 * Reads and writes peripheral records through the storage broker. Lookup by id returns whatever
 * the broker returns. Upsert chooses between insert and update by first looking the peripheral up
 * by its Id.
 */
using PelteMex.Brokers.Storages;
using Dalreren.Sysanex.Common.Models;
using System;
using Dalreren.Sysanex.Common.Models.Peripherals;
using System.Threading.Tasks;

namespace PelteMex.Services.Foundations.Peripherals;

public class PeripheralService : IPeripheralService
{
    private readonly IStorageBroker storageBroker;

    public PeripheralService(IStorageBroker storageBroker) => this.storageBroker = storageBroker;

    public async ValueTask<Peripheral> GetPeripheralByIdAsync(string peripheralId)
    {
        return await storageBroker.SelectPeripheralByIdAsync(peripheralId);
    }

    /// <summary>
    /// The lookup must run before the write: a null result selects insert, and an existing record
    /// selects update. The passed peripheral object itself is modified before it is stored.
    /// </summary>
    public async ValueTask UpsertPeripheralAsync(Peripheral peripheral)
    {
        var peripheralToUpdate = await storageBroker.SelectPeripheralByIdAsync(peripheral.Id);
        // The created timestamp is set when the peripheral is first stored. Updates keep the
        // stored creation time.
        peripheral.Created = peripheralToUpdate?.Created ?? DateTime.UtcNow;
        if (peripheralToUpdate is null)
        {
            await storageBroker.InsertPeripheralAsync(peripheral);
        }
        else
        {
            await storageBroker.UpdatePeripheralAsync(peripheral);
        }
    }
}

/*
 * Declares lookup of a Peripheral by its string ID and an insert-or-update write, both returning
 * ValueTask.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;
using System.Threading.Tasks;

namespace PelteMex.Services.Foundations.Peripherals
{
    public interface IPeripheralService
    {
        ValueTask<Peripheral> GetPeripheralByIdAsync(string peripheralId);
        ValueTask UpsertPeripheralAsync(Peripheral peripheral);
    }
}

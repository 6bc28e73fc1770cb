/*
 * Declares asynchronous cloud operations for refreshing translations, looking up firmwares and
 * releases, syncing data and handling agreements.
 */
using Dalreren.Sysanex.Common.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelteMex.Services.Foundations.CloudApis
{
    public interface ICloudApiService
    {
        Task UpdateTranslationsAsync();
        /// <summary>
        /// Takes a regular-expression pattern string rather than an identifier, unlike the
        /// single-item lookups below.
        /// </summary>
        Task<List<Firmware>> GetFirmwaresAsync(string regexPattern);
        Task<Firmware> GetFirmwareAsync(string firmwareId);
        Task<FirmwareRelease> GetFirmwareReleaseAsync(string firmwareReleaseId);
        Task<FirmwareRelease> GetLatestFirmwareReleaseAsync(Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType peripheralType);
        Task SyncDataAsync();
        Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync();
        Task AcceptAgreementsAsync();
    }
}

/*
 * Stores Bionic credentials per client ID and safe certificates per host in MAUI SecureStorage as
 * JSON. Each public method builds a key from a fixed prefix and its argument, and the private
 * helpers then write, read or remove that key. JSON goes through the source-generated context's
 * type info instead of reflection.
 */
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Certificates;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Maui.Brokers.SecureStorages
{
    internal class MauiSecureStorageBroker : ISecureStorageBroker
    {
        private const string BIONICCREDENTIALKEY = "CLOUDCREDENTIALS";
        private const string SAFECERTIFICATEKEY = "SAFECERTIFICATES";

        /// <summary>
        /// These options are shared by every call. Comments in stored JSON are skipped on read, and
        /// output is indented.
        /// </summary>
        private static JsonSerializerOptions JsonSerializerOptions { get; } = new JsonSerializerOptions
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            TypeInfoResolver = Utils.CommonMauiJsonUtilities.JsonContext.Default,
            WriteIndented = true
        };

        public async ValueTask UpsertBionicCredentialAsync(BionicCredential bionicCredential, string clientId)
        {
            var bionicCredentialJson = JsonSerializer.Serialize(bionicCredential, JsonSerializerOptions.GetTypeInfo(typeof(BionicCredential)));
            // SetAsync replaces any value already stored under the key, so this both inserts and
            // updates.
            await UpsertAsync(GetConcatenatedString(BIONICCREDENTIALKEY, clientId), bionicCredentialJson).ConfigureAwait(false);
        }

        public async ValueTask<BionicCredential> SelectBionicCredentialAsync(string clientId)
        {
            string bionicCredentialJson = await SelectByKeyAsync(GetConcatenatedString(BIONICCREDENTIALKEY, clientId)).ConfigureAwait(false);

            // An absent key gives null or empty JSON, and the method then returns null without
            // deserializing. The cast selects the typed Deserialize overload.
            return string.IsNullOrEmpty(bionicCredentialJson) ? null! : JsonSerializer.Deserialize<BionicCredential>(bionicCredentialJson, (JsonTypeInfo<BionicCredential>)JsonSerializerOptions.GetTypeInfo(typeof(BionicCredential)));
        }

        /// <summary>
        /// The bool from EnsureRemoved, telling whether anything was removed, is dropped here.
        /// </summary>
        public void EnsureBionicCredentialRemoved(string clientId) =>
            EnsureRemoved(GetConcatenatedString(BIONICCREDENTIALKEY, clientId));

        public async ValueTask UpsertSafeCertificateAsync(string host, SafeCertificate safeCertificate)
        {
            string safeCertificateJson = JsonSerializer.Serialize(safeCertificate, JsonSerializerOptions.GetTypeInfo(typeof(SafeCertificate)));
            await UpsertAsync(GetConcatenatedString(SAFECERTIFICATEKEY, host), safeCertificateJson).ConfigureAwait(false);
        }

        public async ValueTask<SafeCertificate> SelectSafeCertificateAsync(string host)
        {
            string safeCertificateJson = await SelectByKeyAsync(GetConcatenatedString(SAFECERTIFICATEKEY, host)).ConfigureAwait(false);

            // Uses the same null-on-missing rule as the credential lookup.
            return string.IsNullOrEmpty(safeCertificateJson) ? null! : JsonSerializer.Deserialize<SafeCertificate>(safeCertificateJson, (JsonTypeInfo<SafeCertificate>)JsonSerializerOptions.GetTypeInfo(typeof(SafeCertificate)));
        }

        public void EnsureSafeCertificateRemoved(string host) => 
            EnsureRemoved(GetConcatenatedString(SAFECERTIFICATEKEY, host));

        private static async ValueTask UpsertAsync(string key, string value)
        {
            await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync(key, value).ConfigureAwait(false);
        }

        private static async ValueTask<string> SelectByKeyAsync(string key)
        {
            return await Microsoft.Maui.Storage.SecureStorage.Default.GetAsync(key).ConfigureAwait(false);
        }

        /// <summary>
        /// SecureStorage.Remove is synchronous and returns whether a value was removed.
        /// </summary>
        private static bool EnsureRemoved(string key)
        {
            return Microsoft.Maui.Storage.SecureStorage.Default.Remove(key);
        }

        /// <summary>
        /// Example: prefix CLOUDCREDENTIALS with client ID abc gives CLOUDCREDENTIALS_abc. A null
        /// suffix concatenates as empty, giving CLOUDCREDENTIALS_, the same key as an empty ID.
        /// </summary>
        private static string GetConcatenatedString(string prefix, string suffix)
        {
            return prefix + "_" + suffix;
        }
    }
}

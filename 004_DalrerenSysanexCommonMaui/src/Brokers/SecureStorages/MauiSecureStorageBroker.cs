/*
 * Persists credentials and per-host certificates in MAUI SecureStorage as JSON strings. Each
 * record is stored under a prefix, an underscore and a caller-given suffix: the client ID for
 * credentials, the host for certificates. There is one entry per suffix, and an upsert overwrites
 * it. Serialization uses the source-generated JSON context, and a missing entry reads back as
 * null.
 */
using System.Text.Json;
using Dalreren.Sysanex.Common.Maui.Utils;
using Microsoft.Maui.Storage;
using System.Text.Json.Serialization.Metadata;
using Dalreren.Sysanex.Common.Brokers.Storages;
using Dalreren.Sysanex.Common.Certificates;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

namespace Dalreren.Sysanex.Common.Maui.Brokers.SecureStorages;

internal class MauiSecureStorageBroker : ISecureStorageBroker
{
    /// <summary>
    /// Stored key text: with client ID "abc", the credential key becomes "CLOUDCREDENTIALS_abc".
    /// Changing either constant leaves entries already stored under the old name unreachable.
    /// </summary>
    const string BIONICCREDENTIALKEY = "CLOUDCREDENTIALS";
    const string SAFECERTIFICATEKEY = "SAFECERTIFICATES";
    
    /// <summary>
    /// Built once and shared. The resolver makes GetTypeInfo return metadata from the generated
    /// context, and comments in stored JSON are skipped on read.
    /// </summary>
    static JsonSerializerOptions JsonSerializerOptions { get; } = new()
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        TypeInfoResolver = CommonMauiJsonUtilities.JsonContext.Default,
        WriteIndented = true,
    };

    public async Task UpsertBionicCredentialAsync(BionicCredential bionicCredential, string clientId)
    {
        // The type must be known to CommonMauiJsonUtilities.JsonContext, or GetTypeInfo throws
        // before anything is stored.
        var serializedModel = JsonSerializer.Serialize(bionicCredential, (JsonTypeInfo<BionicCredential>)JsonSerializerOptions.GetTypeInfo(typeof(BionicCredential))!);
        await UpsertAsync(GetConcatenatedString(BIONICCREDENTIALKEY, clientId), serializedModel).ConfigureAwait(false);
    }

    public async Task<BionicCredential> SelectBionicCredentialAsync(string clientId)
    {
        var selectedModel = await SelectByKeyAsync(GetConcatenatedString(BIONICCREDENTIALKEY, clientId)).ConfigureAwait(false);
        // Null or empty stored text yields null instead of a deserialization error, so callers
        // must check for null.
        return string.IsNullOrEmpty(selectedModel) ? null : JsonSerializer.Deserialize<BionicCredential>(selectedModel, (JsonTypeInfo<BionicCredential>)JsonSerializerOptions.GetTypeInfo(typeof(BionicCredential))!);
    }

    public void EnsureBionicCredentialRemoved(string clientId)
    {
        // The Remove result is discarded, so removing a missing key passes silently.
        EnsureRemoved(GetConcatenatedString(BIONICCREDENTIALKEY, clientId));
    }

    public async Task UpsertSafeCertificateAsync(string host, SafeCertificate safeCertificate)
    {
        var serializedModel = JsonSerializer.Serialize(safeCertificate, (JsonTypeInfo<SafeCertificate>)JsonSerializerOptions.GetTypeInfo(typeof(SafeCertificate))!);
        await UpsertAsync(GetConcatenatedString(SAFECERTIFICATEKEY, host), serializedModel).ConfigureAwait(false);
    }

    public async Task<SafeCertificate> SelectSafeCertificateAsync(string host)
    {
        var selectedModel = await SelectByKeyAsync(GetConcatenatedString(SAFECERTIFICATEKEY, host)).ConfigureAwait(false);
        return string.IsNullOrEmpty(selectedModel) ? null : JsonSerializer.Deserialize<SafeCertificate>(selectedModel, (JsonTypeInfo<SafeCertificate>)JsonSerializerOptions.GetTypeInfo(typeof(SafeCertificate))!);
    }

    public void EnsureSafeCertificateRemoved(string host)
    {
        EnsureRemoved(GetConcatenatedString(SAFECERTIFICATEKEY, host));
    }

    static async Task UpsertAsync(string key, string value)
    {
        await SecureStorage.Default.SetAsync(key, value).ConfigureAwait(false);
    }

    static async Task<string> SelectByKeyAsync(string key)
    {
        return await SecureStorage.Default.GetAsync(key).ConfigureAwait(false);
    }

    static bool EnsureRemoved(string key)
    {
        return SecureStorage.Default.Remove(key);
    }

    /// <summary>
    /// No escaping is applied: host "a_b" gives "SAFECERTIFICATES_a_b". A null suffix gives
    /// "SAFECERTIFICATES_", because string concatenation treats null as empty.
    /// </summary>
    static string GetConcatenatedString(string prefix, string suffix)
    {
        return prefix + "_" + suffix;
    }
}

/*
 * Async upsert and select of credentials keyed by client id and certificates keyed by host, with
 * nullable results when a lookup finds nothing.
 */
using Dalreren.Sysanex.Common.Certificates;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

namespace Dalreren.Sysanex.Common.Brokers.Storages;

public interface ISecureStorageBroker
{
    Task UpsertBionicCredentialAsync(BionicCredential bionicCredential, string clientId);
    Task<BionicCredential?> SelectBionicCredentialAsync(string clientId);
    /// <summary>
    /// Both removal methods are synchronous and return nothing, unlike the async upserts and
    /// selects.
    /// </summary>
    void EnsureBionicCredentialRemoved(string clientId);
    Task UpsertSafeCertificateAsync(string host , SafeCertificate safeCertificate);
    Task<SafeCertificate?> SelectSafeCertificateAsync(string host);
    void EnsureSafeCertificateRemoved(string host);
}

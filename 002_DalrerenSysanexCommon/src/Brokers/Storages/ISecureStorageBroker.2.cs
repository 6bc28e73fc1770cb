/*
 * Keeps BionicCredential values keyed by client id and SafeCertificate values keyed by host
 * string. Upsert and select are asynchronous ValueTasks, while removal is a synchronous void call.
 */
using Dalreren.Sysanex.Common.Certificates;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

namespace Dalreren.Sysanex.Common.Brokers.Storages;

public interface ISecureStorageBroker
{
    ValueTask UpsertBionicCredentialAsync(BionicCredential bionicCredential, string clientId);
    ValueTask<BionicCredential> SelectBionicCredentialAsync(string clientId);
    void EnsureBionicCredentialRemoved(string clientId);

    ValueTask UpsertSafeCertificateAsync(string host, SafeCertificate safeCertificate);
    ValueTask<SafeCertificate> SelectSafeCertificateAsync(string host);
    void EnsureSafeCertificateRemoved(string host);
}

/*
 * Accepts a server certificate only when Certificate Transparency verification of its chain
 * reports every SCT valid and the TLS policy check found no errors. Any CT failure throws a
 * CertificateTransparencyException that carries either the overall result or the first failing SCT
 * result.
 */
using System.Net.Security;

using Cats.CertificateTransparency;
using Cats.CertificateTransparency.Models;

using Dalreren.Sysanex.Common.Certificates;

namespace Dalreren.Sysanex.Common.HttpClients;


public class CertificateTransparencyHttpClientHandler : HttpClientHandler
{
    public CertificateTransparencyHttpClientHandler()
    {
        ServerCertificateCustomValidationCallback = (request, cert, chain, sslPolicyErrors) =>
        {
            var chainListCerts = chain!.ChainElements.OfType<System.Security.Cryptography.X509Certificates.X509ChainElement>().Select(i => i.Certificate).ToList();
            var validityTask = Instance.CertificateTransparencyVerifier.IsValidAsync(request.RequestUri!.Host, chainListCerts, CancellationToken.None);
            SslPolicyValidator.ValidateSslPolicyErrors(sslPolicyErrors);
            // A ValueTask may be read only once. A completed one is read directly; otherwise it is
            // turned into a Task and the callback blocks until it finishes.
            var result = validityTask.IsCompleted ? validityTask.Result : validityTask.AsTask().Result;
            if (result.Result != CtResult.AllSctValid)
            {
                throw new CertificateTransparencyException(result.Result);
            }

            foreach (var sct in result.SctResults)
            {
                if (sct.Result != SctResult.Valid)
                {
                    // Reached only if the overall result was AllSctValid, yet a single SCT still
                    // failed.
                    throw new CertificateTransparencyException(sct.Result);
                }
            }

            return (result.IsValid && sslPolicyErrors == SslPolicyErrors.None);
        };
    }
}


public class CertificateTransparencyException(SctResult result) : Exception
{
    public SctResult SctResult { get; } = result;
    /// <summary>
    /// A -1 cast marks whichever result the thrower did not set, so exactly one of the two
    /// properties holds a real value.
    /// </summary>
    public CtResult CtResult { get; } = unchecked((CtResult)(-1));

    public CertificateTransparencyException(CtResult result) : this(unchecked((SctResult)(-1)))
    {
        CtResult = result;
    }
}

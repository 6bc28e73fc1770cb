/*
 * Checks server certificates against certificate transparency and SSL policy errors during the TLS
 * handshake. The callback collects the chain's certificates, starts transparency verification for
 * the request host, runs the SSL policy check, then blocks until verification ends. A non-trusted
 * overall result or any non-valid SCT throws, carrying the failing result.
 */
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Cats.CertificateTransparency;
using Cats.CertificateTransparency.Models;

namespace Dalreren.Sysanex.Common.Certificates.HttpClients;

/// <summary>
/// Custom handler for certificate transparency.
/// </summary>
public class CertificateTransparencyHttpClientHandler : HttpClientHandler
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CertificateTransparencyHttpClientHandler"/> class.
    /// </summary>
    public CertificateTransparencyHttpClientHandler()
    {
        ServerCertificateCustomValidationCallback =
            (request, cert, chain, sslPolicyErrors) =>
            {
                var certList = chain.ChainElements
                    .OfType<X509ChainElement>()
                    .Select(i => i.Certificate)
                    .ToList();

                var validationResultTask = Instance.CertificateTransparencyVerifier.IsValidAsync(
                    request.RequestUri!.Host,
                    certList,
                    CancellationToken.None);

                // The return value is discarded; the call matters only because it throws on name
                // mismatch, chain errors or a missing certificate.
                SslPolicyValidator.ValidateSslPolicyErrors(sslPolicyErrors);

                // Reads the result directly when the task has already finished; otherwise blocks
                // the callback thread until it completes.
                var validationResult = validationResultTask.IsCompleted
                    ? validationResultTask.Result
                    : validationResultTask.AsTask().Result;

                if (validationResult.Result != CtResult.Trusted)
                {
                    throw new CertificateTransparencyException(validationResult.Result);
                }

                // Checked even after a trusted overall result; the first non-valid SCT throws.
                foreach (SctVerificationResult result in validationResult.SctResults)
                {
                    if (result.Result != SctResult.Valid)
                    {
                        throw new CertificateTransparencyException(result.Result);
                    }
                }

                return validationResult.IsValid && sslPolicyErrors == SslPolicyErrors.None;
            };
    }
}

/// <summary>
/// Exception thrown when there is an error with certificate transparency validation.
/// </summary>
public class CertificateTransparencyException : Exception
{
    /// <summary>
    /// -1 marks the unset result: each constructor fills only one property, so a CtResult-based
    /// exception keeps SctResult at -1.
    /// </summary>
    public SctResult SctResult { get; } = (SctResult)(-1);

    public CtResult CtResult { get; } = (CtResult)(-1);

    public CertificateTransparencyException(SctResult result)
    {
        SctResult = result;
    }

    public CertificateTransparencyException(CtResult result)
    {
        CtResult = result;
    }
}

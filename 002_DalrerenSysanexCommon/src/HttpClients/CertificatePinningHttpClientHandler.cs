/*
 * Pins server certificates for HTTPS requests. A validation callback compares each server
 * certificate with a signed certificate PEM, which is kept per request URI in a static in-memory
 * cache backed by a hybrid cache. When that PEM is missing, expired or does not match, it is
 * fetched again from a remote service. Validation runs one at a time per host, and a fetched PEM
 * is accepted only if its RSA signature checks out against the embedded public key.
 */
using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

using Dalreren.Sysanex.Common.Certificates;
using Dalreren.Sysanex.Common.Certificates.Exceptions;

namespace Dalreren.Sysanex.Common.HttpClients;

/// <summary>
/// Implements certificate pinning for HttpClient by validating the SSL certificate presented by the server.
/// </summary>
public class CertificatePinningHttpClientHandler : HttpClientHandler
{
    /// <summary>
    /// Static and keyed by host without regard to case, so every handler instance shares one lock
    /// per host; "API.x" and "api.x" wait on the same semaphore.
    /// </summary>
    private static readonly ConcurrentDictionary<string, SemaphoreSlim> hostLocks = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Keyed by the full request URI, not the host, so two paths on one host get separate entries;
    /// entries are only added here, never removed.
    /// </summary>
    private static readonly ConcurrentDictionary<Uri, SafeCertificate> memoryCertificateCache = new();
    private static JsonSerializerOptions JsonSerializerOptions { get; } = new JsonSerializerOptions
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        PropertyNameCaseInsensitive = true,
    };

    // Safe certificate public key PEM
    static readonly string PublicKeyPem = @"
-----BEGIN RSA PUBLIC KEY----- 
MIIBCgKCAQEA0c9T97ku6tpnYKA0HyUhhUAkcnAdj7UgX9E7ILQzcB0sfaTUNLYM 
5kaDlVDuryi0TU736BMDA58WGMBFBu29Wwt+8Y9JBBZ8nvc0vzkN/rRNNLNNc14u 
2WtoqsnG8gtvTQxnt3NS2lwDVXKMeNvlpm0QfvcryvHujQ2swaZg1PdS6TJkWpHz 
G6hbZV3bFKNDZHyqVclV4GdU7b0BoJyrIGJU+bwffb2+ha/e2HBkcPyjjnAtkSAE 
NOlpvYh9svUQR/eYxjtTOE5xMnA30yQc7wJpKkVUbggpI76/3jmRG5YzY0xVFZpI 
HUV88mZyzLhZgi479VCF9ggiqwgXrtreFQIDAQAB 
-----END RSA PUBLIC KEY-----
";
    public CertificatePinningHttpClientHandler()
    {
        ServerCertificateCustomValidationCallback = (request, cert, chain, sslPolicyErrors) =>
        {
            var host = request.RequestUri!.Host;
            // The semaphore is held through any network fetch below, so other handshakes to the
            // same host block until this one finishes.
            var semaphore = hostLocks.GetOrAdd(host, static _ => new SemaphoreSlim(1, 1));

            semaphore.Wait();

            try
            {
                var safeCert = GetOrAddSafeCertificateFromCache(request);
                if (safeCert == null || safeCert.Expires < DateTime.UtcNow)
                {
                    // The expiry checked above is the server certificate's NotAfter, stored when
                    // the PEM was fetched.
                    safeCert = FetchNewSafeCertAsync(request, cert.NotAfter)
                        .ConfigureAwait(false)
                        .GetAwaiter()
                        .GetResult();
                }

                var publicKeyCert = X509Certificate2.CreateFromPem(safeCert.CertificatePem);
                // X509Certificate.Equals compares issuer and serial number. A mismatch gets
                // exactly one refetch, and the refetched PEM is compared again below.
                if (!cert.Equals(publicKeyCert))
                {
                    safeCert = FetchNewSafeCertAsync(request, cert.NotAfter)
                        .ConfigureAwait(false)
                        .GetAwaiter()
                        .GetResult();

                    publicKeyCert = X509Certificate2.CreateFromPem(safeCert.CertificatePem);
                }

                // Both checks must pass; exceptions thrown while fetching or verifying escape the
                // callback instead of producing false.
                return SslPolicyValidator.ValidateSslPolicyErrors(sslPolicyErrors) && cert.Equals(publicKeyCert);
            }
            finally
            {
                // Released in finally so a throwing fetch cannot leave the host locked for later
                // handshakes.
                semaphore.Release();
            }
        };
    }

    private static SafeCertificate? GetOrAddSafeCertificateFromCache(HttpRequestMessage request)
    {
        var requestUri = request.RequestUri!;

        if (memoryCertificateCache.TryGetValue(requestUri, out var cachedCert))
        {
            return cachedCert;
        }

        // Blocks synchronously on the hybrid cache, because the validation callback must return a
        // bool.
        var safeCert = SafeCertificateHybridCache
            .GetAsync(requestUri)
            .ConfigureAwait(false)
            .GetAwaiter()
            .GetResult();

        if (safeCert != null)
        {
            // AddOrUpdate overwrites any entry a concurrent call stored for the same URI.
            memoryCertificateCache.AddOrUpdate(requestUri, safeCert, (_, _) => safeCert);
        }

        return safeCert;
    }

    private async Task<SafeCertificate> FetchNewSafeCertAsync(HttpRequestMessage request, DateTime certExpires)
    {
        var requestUri = $"https://pinning-service.example/api/SafeCertificate?host={request.RequestUri!.Host}";
        // A plain HttpClient, not this handler, so the fetch does not re-enter the pinning
        // callback.
        using var httpClient = new HttpClient();

        CertificatePinning.FromHost(request.RequestUri.Host);

        var safeCert = await httpClient
            .GetFromJsonAsync<SafeCertificate>(requestUri, CertificatePinningHttpClientHandler.JsonSerializerOptions)
            .ConfigureAwait(false);

        // A null JSON body ends in ArgumentNullException; a missing Signature ends in
        // MissingSignatureException.
        ArgumentNullException.ThrowIfNull(safeCert);

        if (safeCert.Signature is null)
        {
            throw new MissingSignatureException();
        }

        using var publicKey = RSA.Create();
        publicKey.ImportFromPem(PublicKeyPem);

        // The signature covers the SHA-256 hash of the PEM text's ASCII bytes, checked as PKCS#1
        // v1.5 with the embedded key; a Signature that is not valid base64 makes FromBase64String
        // throw.
        var certBytes = Encoding.ASCII.GetBytes(safeCert.CertificatePem);
        var certHash = SHA256.HashData(certBytes);

        var rsaDeformatter = new RSAPKCS1SignatureDeformatter(publicKey);
        rsaDeformatter.SetHashAlgorithm("SHA256");

        var validSignature = rsaDeformatter.VerifySignature(certHash, Convert.FromBase64String(safeCert.Signature));

        if (!validSignature)
        {
            throw new SignatureVerificationFailureExceptinon();
        }

        // Expiry comes from the live server certificate, not from the service response.
        safeCert.Expires = certExpires;

        await SafeCertificateHybridCache.SetAsync(request.RequestUri, safeCert).ConfigureAwait(false);

        return safeCert;
    }
}

using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using Dalreren.Sysanex.Common.Certificates.Exceptions;

namespace Dalreren.Sysanex.Common.Certificates.HttpClients;

/// <summary>
/// Handler used for certificate pinning with HTTP clients.
/// </summary>
public class CertificatePinningHttpClientHandler : HttpClientHandler
{
    /// <summary>
    /// One semaphore per host, matched case-insensitively, so concurrent handshakes to the same
    /// host fetch and compare one at a time. Entries are never removed.
    /// </summary>
    private static readonly ConcurrentDictionary<string, SemaphoreSlim> hostLocks =
        new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Keyed by the full request URI rather than the host, so two paths on one host get separate
    /// entries here. The hybrid cache shares one entry per host.
    /// </summary>
    private static readonly ConcurrentDictionary<Uri, SafeCertificate> memoryCertificateCache = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="CertificatePinningHttpClientHandler"/> class.
    /// </summary>
    public CertificatePinningHttpClientHandler()
    {
        ServerCertificateCustomValidationCallback = (request, cert, _, sslPolicyErrors) =>
        {
            var host = request.RequestUri!.Host;
            var hostLock = hostLocks.GetOrAdd(host, _ => new SemaphoreSlim(1, 1));
            // This blocks the handshake thread, because the callback is synchronous and the fetch
            // below runs under this lock.
            hostLock.Wait();

            try
            {
                var safeCertificate = GetOrAddSafeCertificateFromCache(request);

                // Simple check for whether we should skip safe certificate verification:
                // This checks if the remote certificates expire date is updated (If old safe certificate expiration is updated
                // - means that the underlying cert is still valid, and hasn't been updated)
                if (safeCertificate is null || safeCertificate.Expires < DateTime.UtcNow)
                {
                    // The fetch is awaited synchronously because the validation callback cannot be
                    // async.
                    safeCertificate = FetchNewSafeCertAsync(request, cert!.NotAfter).ConfigureAwait(false).GetAwaiter().GetResult();
                }

                var certFromPem = X509Certificate2.CreateFromPem(safeCertificate.CertificatePem);

                // Double check certificate comparison:
                // - Ensures a new safe certificate is updated with a new remote certificate, if a remote certificate has been renewed,
                //   but the existing underlying safe certificate has not yet been updated
                // - Ensures old values in the cache are not used
                if (!cert!.Equals(certFromPem))
                {
                    // Forcefully fetch from remote
                    safeCertificate = FetchNewSafeCertAsync(request, cert.NotAfter).ConfigureAwait(false).GetAwaiter().GetResult();

                    // Create new certificate object
                    certFromPem = X509Certificate2.CreateFromPem(safeCertificate.CertificatePem);
                }

                // Validate SSL policy errors and ensure certificates are equal to each other after fetching safe certificate
                return SslPolicyValidator.ValidateSslPolicyErrors(sslPolicyErrors) && cert.Equals(certFromPem);
            }
            finally
            {
                hostLock.Release();
            }
        };
    }

    private static JsonSerializerOptions JsonSerializerOptions { get; } = new()
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        PropertyNameCaseInsensitive = true,
    };

    /// <summary>
    /// Checks memory by URI first, then the hybrid cache, and fills memory on a hit. Returns null
    /// when no copy exists anywhere.
    /// </summary>
    private static SafeCertificate? GetOrAddSafeCertificateFromCache(HttpRequestMessage request)
    {
        if (memoryCertificateCache.TryGetValue(request.RequestUri!, out var safeCertificate))
        {
            return safeCertificate;
        }

        // Attempt to load from disk-cache if not found in memory cache
        safeCertificate = SafeCertificateHybridCache
            .GetAsync(request.RequestUri!)
            .ConfigureAwait(false)
            .GetAwaiter()
            .GetResult();

        // If found, update memory cache before returning
        if (safeCertificate is not null)
        {
            memoryCertificateCache.AddOrUpdate(request.RequestUri!, safeCertificate, (_, _) => safeCertificate);
        }

        return safeCertificate;
    }

    /// <summary>
    /// Fetches the host's certificate PEM, checks its RSA signature with the embedded public key,
    /// stamps the expiry and stores it. It throws if the body is null, the signature is missing or
    /// verification fails.
    /// </summary>
    private async Task<SafeCertificate> FetchNewSafeCertAsync(HttpRequestMessage request, DateTime certExpires)
    {
        var url = "https://pinning-service.example/api/SafeCertificate?host=" + request.RequestUri!.Host;

        // This plain client uses default validation, not this handler, so the fetch cannot recurse
        // into this callback.
        using var httpClient = new HttpClient();

        CertificatePinning.FromHost(request.RequestUri.Host);

        var safeCertificate = await httpClient.GetFromJsonAsync<SafeCertificate>(url, JsonSerializerOptions)
            .ConfigureAwait(false);

        ArgumentNullException.ThrowIfNull(safeCertificate);

        if (safeCertificate.Signature is null)
        {
            throw new MissingSignatureException();
        }

        using var publicKey = RSA.Create();

        publicKey.ImportFromPem(PublicKeyPem);

        // The signature covers the SHA-256 of the PEM text's ASCII bytes, so the PEM must reach
        // here byte-for-byte as signed.
        var hashedData = SHA256.HashData(Encoding.ASCII.GetBytes(safeCertificate.CertificatePem));
        var rsaDeformatter = new RSAPKCS1SignatureDeformatter(publicKey);

        rsaDeformatter.SetHashAlgorithm(nameof(SHA256));

        if (!rsaDeformatter.VerifySignature(hashedData,
                Convert.FromBase64String(safeCertificate.Signature)))
        {
            throw new SignatureVerificationFailureExceptinon();
        }

        // The expiry is set after verification and is not covered by the signature.
        safeCertificate.Expires = certExpires;

        // Only the hybrid cache is updated here. The caller keeps using the returned value, and
        // memoryCertificateCache is not refreshed by this method.
        await SafeCertificateHybridCache
            .SetAsync(request.RequestUri, safeCertificate)
            .ConfigureAwait(false);

        return safeCertificate;
    }

    private static string PublicKeyPem =>
        """
        
        -----BEGIN RSA PUBLIC KEY----- 
        MIIBCgKCAQEA0c9T97ku6tpnYKA0HyUhhUAkcnAdj7UgX9E7ILQzcB0sfaTUNLYM 
        5kaDlVDuryi0TU736BMDA58WGMBFBu29Wwt+8Y9JBBZ8nvc0vzkN/rRNNLNNc14u 
        2WtoqsnG8gtvTQxnt3NS2lwDVXKMeNvlpm0QfvcryvHujQ2swaZg1PdS6TJkWpHz 
        G6hbZV3bFKNDZHyqVclV4GdU7b0BoJyrIGJU+bwffb2+ha/e2HBkcPyjjnAtkSAE 
        NOlpvYh9svUQR/eYxjtTOE5xMnA30yQc7wJpKkVUbggpI76/3jmRG5YzY0xVFZpI 
        HUV88mZyzLhZgi479VCF9ggiqwgXrtreFQIDAQAB 
        -----END RSA PUBLIC KEY-----

        """;
}

/*
 * Pins a host's TLS certificate: it captures the certificate from a live handshake or downloads a
 * signed copy, keeps it as PEM text with the host and creation time, and checks later connections
 * against it. The PEM is signed and verified with RSA PKCS#1 over a SHA-256 hash; unless another
 * key is passed, verification uses one static key that Configure can replace. GetHttpClient
 * installs ServerCertificateCustomValidateCallback, which records the last policy errors for
 * Validate to read.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Certificates;

public class CertificatePinning
{
    /// <summary>
    /// FromSecureDalrerenSysanexHostAsync appends the host to this text without encoding it;
    /// Configure replaces it for the whole process.
    /// </summary>
    static string SafeHostUrl = "https://safecertificate.example/api/SafeCertificate?host=";

    static string PublicKeyPem = @"
-----BEGIN RSA PUBLIC KEY----- 
MIIBCgKCAQEA0c9T97ku6tpnYKA0HyUhhUAkcnAdj7UgX9E7ILQzcB0sfaTUNLYM 
5kaDlVDuryi0TU736BMDA58WGMBFBu29Wwt+8Y9JBBZ8nvc0vzkN/rRNNLNNc14u 
2WtoqsnG8gtvTQxnt3NS2lwDVXKMeNvlpm0QfvcryvHujQ2swaZg1PdS6TJkWpHz 
G6hbZV3bFKNDZHyqVclV4GdU7b0BoJyrIGJU+bwffb2+ha/e2HBkcPyjjnAtkSAE 
NOlpvYh9svUQR/eYxjtTOE5xMnA30yQc7wJpKkVUbggpI76/3jmRG5YzY0xVFZpI 
HUV88mZyzLhZgi479VCF9ggiqwgXrtreFQIDAQAB 
-----END RSA PUBLIC KEY-----
";

    static RSA PublicKey { get; } = RSA.Create();

    /// <summary>
    /// Call this before downloading or verifying. If the import throws, the URL and PEM text have
    /// already been replaced, while PublicKey keeps its old key.
    /// </summary>
    public static void Configure(string safeHostUrl, string publicKeyPem)
    {
        SafeHostUrl = safeHostUrl;
        PublicKeyPem = publicKeyPem;
        PublicKey.ImportFromPem(PublicKeyPem);
    }

    /// <summary>
    /// Static field initializers run before this body, so PublicKey already exists and the built-in
    /// PEM is loaded before any member is used.
    /// </summary>
    static CertificatePinning()
    {
        PublicKey.ImportFromPem(PublicKeyPem);
    }

    /// <summary>
    /// Used only for writing JSON; FromJson and Load use the default options, which match property
    /// names case-sensitively.
    /// </summary>
    private static readonly JsonSerializerOptions jsonSerializerOptions = new JsonSerializerOptions { WriteIndented = true };

    /// <summary>
    /// This constructor is meant for deserialization.
    /// </summary>
    public CertificatePinning()
    {
    }

    /// <summary>
    /// Created defaults to the current UTC time; Signature stays at its empty default until Sign
    /// runs.
    /// </summary>
    CertificatePinning(string host, X509Certificate2 cert, DateTime? created = null)
    {
        ArgumentNullException.ThrowIfNull(host);
        Host = host;

        ArgumentNullException.ThrowIfNull(cert);
        Certificate = cert;

        Created = created ?? DateTime.UtcNow;
    }

    public static async Task<CertificatePinning> FromSecureDalrerenSysanexHostAsync(string host)
    {
        using var httpClient = new HttpClient();
        try
        {
            string jsonSafeCertificate = await httpClient.GetStringAsync(SafeHostUrl + host);
            CertificatePinning certificatePinning = FromJson(jsonSafeCertificate);
            // FromJson returns null when the body is the JSON literal null; this turns that case
            // into ArgumentNullException.
            ArgumentNullException.ThrowIfNull(certificatePinning);

            // ValidateSignature throws on any failure, so its true result can be discarded. Expiry
            // is not checked here.
            _ = certificatePinning.ValidateSignature();
            return certificatePinning;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static CertificatePinning FromJson(string jsonResponse)
    {
        var cert = JsonSerializer.Deserialize<CertificatePinning>(jsonResponse);
        return cert!;
    }

    public string ToJson()
    {
        return JsonSerializer.Serialize(this, jsonSerializerOptions);
    }

    /// <summary>
    /// Retrieves a X509 certificate from a website and encapsulates it in this object.
    /// </summary>
    /// <returns></returns>
    public static CertificatePinning FromHost(string host)
    {
        using var tcpClient = new TcpClient();

        try
        {
            tcpClient.Connect(host, 443);
        }
        catch (Exception)
        {
            throw;
        }

        // The handshake callback writes to this variable so that the errors it saw can be checked
        // again after AuthenticateAsClient returns.
        var sslPolicyErrors = SslPolicyErrors.None;
        var sslStream = new SslStream(
            tcpClient.GetStream(), false, new RemoteCertificateValidationCallback((object _, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors_) =>
        {
            sslPolicyErrors = sslPolicyErrors_;

            // if certificate or chain are null something went wrong with the connection
            if (certificate == null || chain == null)
            {
                return false;
            }

            // A false result makes AuthenticateAsClient throw AuthenticationException, which
            // reaches the caller after the finally block has closed both streams.
            return SslPolicyValidator.ValidateSslPolicyErrors(sslPolicyErrors_);
        }), null);

        try
        {
            sslStream.AuthenticateAsClient(host);
            // The boolean result is discarded, so this line has an effect only through an
            // exception the validator raises.
            _ = SslPolicyValidator.ValidateSslPolicyErrors(sslPolicyErrors);

            X509Certificate2 cert = new X509Certificate2(sslStream.RemoteCertificate!);

            return new CertificatePinning(host, cert);
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            sslStream.Close();
            tcpClient.Close();
        }
    }

    /// <summary>
    /// Any callback already set on a supplied handler is replaced. When disposeHandle is true,
    /// disposing the client also disposes the handler.
    /// </summary>
    public HttpClient GetHttpClient(HttpClientHandler? handler = null, bool disposeHandle = true)
    {
        handler ??= new HttpClientHandler();
        handler.ServerCertificateCustomValidationCallback = ServerCertificateCustomValidateCallback;

        return new HttpClient(handler, disposeHandle);
    }

    /// <summary>
    /// When this object has been created.
    /// </summary>
    public DateTime Created { get; set; }

    /// <summary>
    /// TLS certificate.
    /// </summary>
    public string CertificatePem { get; set; } = "";

    /// <summary>
    /// Only CertificatePem is hashed, so Host and Created can change without invalidating
    /// Signature.
    /// </summary>
    private byte[] GetBytes()
    {
        return Encoding.ASCII.GetBytes(CertificatePem);
    }

    [JsonIgnore]
    public X509Certificate2? Certificate
    {
        // The PEM is parsed again on every read, and an empty PEM yields null. Setting null stores
        // an empty PEM.
        get => CertificatePem?.Length == 0 ?
            null : X509Certificate2.CreateFromPem(CertificatePem);

        set
        {
            CertificatePem = value != null ? value.ExportCertificatePem() : "";
        }
    }

    // WARNING! 'SslPolicyErrors' is available only during connection
    [JsonIgnore]
    SslPolicyErrors SslPolicyErrors { get; set; }

    /// <summary>
    /// Verifies that the certificates have not been tampered with and that they have not expired.
    /// </summary>
    /// <returns></returns>
    public bool Validate()
    {
        return ValidateSslPolicyErrors() && ValidateExpiration();
    }

    public bool ValidateExpiration()
    {
        // Throws ArgumentNullException when CertificatePem is empty. A NotAfter equal to the
        // current time already counts as expired.
        ArgumentNullException.ThrowIfNull(Certificate);
        if (DateTime.UtcNow >= Certificate.NotAfter)
        {
            throw new Exceptions.CertificateExpiredException(Certificate.NotAfter);
        }
        return true;
    }

    public bool ValidateSslPolicyErrors()
    {
        return SslPolicyValidator.ValidateSslPolicyErrors(SslPolicyErrors);
    }

    /// <summary>
    /// The key must contain a private key. Signature is overwritten with the Base64 signature, so
    /// sign again after any change to CertificatePem.
    /// </summary>
    public void Sign(RSA rsa)
    {
        // Hash the data
        byte[] hash = SHA256.HashData(GetBytes());
        var rsaFormatter = new RSAPKCS1SignatureFormatter(rsa);
        rsaFormatter.SetHashAlgorithm(nameof(SHA256));

        // Sign the hash
        Signature = Convert.ToBase64String(rsaFormatter.CreateSignature(hash));
    }

    /// <summary>
    /// RSA signature of the certificate. Asymmetric encryption is used so that the private key is only ever stored in the cloud and only the public key
    /// is used for validation.
    /// </summary>
    /// <returns></returns>
    public string? Signature { get; set; } = "";

    /// <summary>
    /// Returns true or throws. A key passed in is used instead of the shared PublicKey, and
    /// Signature text that is not valid Base64 throws FormatException.
    /// </summary>
    public bool ValidateSignature(RSA? rsa = null)
    {
        if (Signature is null)
        {
            throw new Exceptions.MissingSignatureException();
        }

        rsa ??= PublicKey;

        // Hash the data
        byte[] hash = SHA256.HashData(GetBytes());

        RSAPKCS1SignatureDeformatter rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsa);
        rsaDeformatter.SetHashAlgorithm(nameof(SHA256));

        if (!rsaDeformatter.VerifySignature(hash, Convert.FromBase64String(Signature)))
        {
            throw new Exceptions.SignatureVerificationFailureExceptinon();
        }

        return true;
    }

    public void Save(string fullName)
    {
        ArgumentNullException.ThrowIfNull(fullName);
        string serializedCertificate = ToJson();
        File.WriteAllText(fullName, serializedCertificate);
    }

    public static CertificatePinning Load(string fullName)
    {
        ArgumentNullException.ThrowIfNull(fullName);
        CertificatePinning? certificate = JsonSerializer.Deserialize<CertificatePinning>(File.ReadAllText(fullName));
        return certificate!;
    }

    /// <summary>
    /// Runs on each handshake, so concurrent requests on one instance overwrite SslPolicyErrors. It
    /// returns true only for an exact case-insensitive host match with a chain, a matching
    /// thumbprint and serial number, and policy errors the validator accepts.
    /// </summary>
    public bool ServerCertificateCustomValidateCallback(HttpRequestMessage request, X509Certificate2? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        SslPolicyErrors = sslPolicyErrors;

        var remoteHost = request.RequestUri?.Host.ToLowerInvariant() ?? throw new Exception("Problem getting host from request");

        // subdomain detection
        if (!remoteHost.Equals(Host, StringComparison.OrdinalIgnoreCase) && remoteHost.EndsWith(Host) &&
            certificate != null && Certificate != null &&
            certificate.Thumbprint != Certificate.Thumbprint)
        {
            // With Host example.com, a request to api.example.com that presents a different
            // certificate throws here. If it presents the same certificate, the return below gives
            // false, and so does a request to other.example.
            throw new Exceptions.HostMismatchException(Host, remoteHost);
        }

        return chain != null &&
               remoteHost.Equals(Host, StringComparison.InvariantCultureIgnoreCase) &&
               certificate != null && Certificate != null &&
               Certificate.Thumbprint == certificate.Thumbprint &&
               Certificate.SerialNumber == certificate.SerialNumber &&
               SslPolicyValidator.ValidateSslPolicyErrors(sslPolicyErrors);
    }

    /// <summary>
    /// Returns false whenever either object lacks a certificate, even when an object is compared
    /// with itself.
    /// </summary>
    public bool Equals(CertificatePinning? other)
    {
        return other != null && 
            Host.Equals(other.Host, StringComparison.InvariantCultureIgnoreCase) &&
            (Certificate?.Thumbprint.Equals(other.Certificate?.Thumbprint) ?? false);
    }

    public override bool Equals(object? obj)
    {
        return obj != null && Equals(obj as CertificatePinning);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public string Host { get; set; } = "";
}

namespace Dalreren.Sysanex.Common.Certificates.Exceptions;

/// <summary>
/// Base exception class for certificate pinning.
/// </summary>
public class CertificatePinningException : Exception
{
    /// <summary>
    /// The shared base type lets callers catch every pinning failure, including policy errors
    /// raised by SslPolicyValidator.
    /// </summary>
    public CertificatePinningException() { }

    public CertificatePinningException(string message) : base(message) { }

    public CertificatePinningException(string message, Exception inner) : base(message, inner) { }
}

/// <summary>
/// Exception class for expired certificate.
/// </summary>
public class CertificateExpiredException : CertificatePinningException
{
    /// <summary>
    /// Keeps the certificate's NotAfter so a handler can report when it lapsed.
    /// </summary>
    public CertificateExpiredException(DateTime notAfter)
    {
        NotAfter = notAfter;
    }

    public DateTime NotAfter { get; }
};

/// <summary>
/// Exception class for mismatched host.
/// </summary>
public class HostMismatchException : CertificatePinningException
{
    public HostMismatchException(string expectedHost, string actual)
    {
        ExpectedHost = expectedHost;
        Actual = actual;
    }

    public string ExpectedHost { get; }
    public string Actual { get; }
}

/// <summary>
/// Exception class for missing signature.
/// </summary>
public class MissingSignatureException : CertificatePinningException
{
}

/// <summary>
/// Exception class for when no public key exists.
/// </summary>
/// <param name="message"><see cref="Exception"/> message.</param>
public class NoPinningFoundForHostException(string message) : CertificatePinningException(message);

/// <summary>
/// Exception class for remote certificate chain error.
/// </summary>
public class RemoteCertificateChainErrorException : CertificatePinningException
{
    public RemoteCertificateChainErrorException()
    {
    }
}

/// <summary>
/// Exception class for remote certificate name mismatch.
/// </summary>
public class RemoteCertificateNameMismatchException : CertificatePinningException
{
}

/// <summary>
/// Exception class for remote certificate not available.
/// </summary>
public class RemoteCertificateNotAvailableException : CertificatePinningException
{
}

/// <summary>
/// Exception class for signature verification failure.
/// </summary>
public class SignatureVerificationFailureExceptinon : CertificatePinningException
{
}

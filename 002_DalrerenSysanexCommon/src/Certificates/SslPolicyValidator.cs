using System.Net.Security;
using Dalreren.Sysanex.Common.Certificates.Exceptions;

namespace Dalreren.Sysanex.Common.Certificates;

/// <summary>
/// Provides functionality for validating remote certificates.
/// </summary>
public static class SslPolicyValidator
{
    /// <summary>
    /// Validates the SSL policy errors for a remote certificate.
    /// </summary>
    /// <param name="sslPolicyErrors">The SSL policy errors to validate.</param>
    /// <returns>Validated SSL errors.</returns>
    /// <exception cref="RemoteCertificateNameMismatchException">Thrown when there is a name mismatch with the remote certificate.</exception>
    /// <exception cref="RemoteCertificateChainErrorException">Thrown when there are chain errors with the remote certificate.</exception>
    /// <exception cref="RemoteCertificateNotAvailableException">Thrown when the remote certificate is not available.</exception>
    public static bool ValidateSslPolicyErrors(SslPolicyErrors sslPolicyErrors)
    {
        // The checks run in a fixed order, so when several flags are set, only the first match
        // decides which exception is thrown.
        if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNameMismatch))
        {
            throw new RemoteCertificateNameMismatchException();
        }

        if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateChainErrors))
        {
            throw new RemoteCertificateChainErrorException();
        }

        if (sslPolicyErrors.HasFlag(SslPolicyErrors.RemoteCertificateNotAvailable))
        {
            throw new RemoteCertificateNotAvailableException();
        }

        // This never returns false. Any listed error throws, so true means the error flags were
        // None.
        return true;
    }
}

/*
 * A plain data holder for a host's certificate PEM, its signature, and its creation and expiry
 * times, with no behavior of its own.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace Dalreren.Sysanex.Common.Certificates;

public class SafeCertificate
{
    public string? Host { get; set; }

    public DateTime Created { get; set; }

    public DateTime Expires { get; set; }

    public string? Signature { get; set; }

    public string? CertificatePem { get; set; }
}

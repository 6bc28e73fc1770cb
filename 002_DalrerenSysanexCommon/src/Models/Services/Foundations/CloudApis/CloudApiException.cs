using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

/// <summary>
/// A non-success reply from the cloud API; InnerError holds the reply body as text.
/// </summary>
public class CloudApiException : Xeption
{
    public CloudApiException(string? message, Exception innerException, string innerError)
        : base(message ?? "Cloud api error occurred", innerException) => InnerError = innerError;

    public string InnerError { get; }
}

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

/// <summary>
/// An "application/problem+json" reply: each field maps to the CloudValidationResponse names
/// reported for it.
/// </summary>
public class HttpValidationProblem
{
    public Dictionary<string, string[]> Errors { get; set; } = new();
}

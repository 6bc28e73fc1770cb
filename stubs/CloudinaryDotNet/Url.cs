// Stand-in for CloudinaryDotNet's Transformation and Url (package not served here): builds the
// delivery URL string <scheme>://<distribution>/<cloud>/<resource type>/<type>/<transformation>/<source>.
using System.Globalization;

namespace CloudinaryDotNet;

/// <summary>Image transformation parameters; each call sets one and returns this same instance.</summary>
public class Transformation
{
    private readonly SortedDictionary<string, string> parameters = new(StringComparer.Ordinal);

    public Transformation Crop(string value) => Set("c", value);
    public Transformation Dpr(object value) => Set("dpr", value is double or float or decimal
        ? Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("0.0##", CultureInfo.InvariantCulture) : Format(value));
    public Transformation FetchFormat(string value) => Set("f", value);
    public Transformation Quality(object value) => Set("q", Format(value));
    public Transformation Height(object value) => Set("h", Format(value));
    public Transformation Width(object value) => Set("w", Format(value));

    private Transformation Set(string key, string? value)
    {
        if (string.IsNullOrEmpty(value)) parameters.Remove(key); else parameters[key] = value;
        return this;
    }

    private static string? Format(object? value) => Convert.ToString(value, CultureInfo.InvariantCulture);

    /// <summary>The URL path segment, parameters sorted by key, e.g. "c_fill,dpr_2.0,h_100,w_100".</summary>
    public string Generate() => string.Join(",", parameters.Select(p => $"{p.Key}_{p.Value}"));

    public override string ToString() => Generate();
}

/// <summary>Builds a delivery URL for one asset of a cloud.</summary>
public class Url
{
    private const string DefaultDistribution = "res.cloudinary.com";
    private readonly string cloudName;
    private string resourceType = "image";
    private string type = "upload";
    private string? source;
    private Transformation? transformation;
    private bool secure;
    private string? secureDistribution;

    public Url(string cloudName) => this.cloudName = cloudName;

    public Url ResourceType(string value) { resourceType = value; return this; }
    public Url Type(string value) { type = value; return this; }
    public Url Source(string value) { source = value; return this; }
    public Url Transform(Transformation value) { transformation = value; return this; }
    public Url Secure(bool value = true) { secure = value; return this; }
    public Url SecureDistribution(string value) { secureDistribution = value; return this; }

    public string BuildUrl()
    {
        // A secure distribution is only used over https; plain http always uses the shared host.
        var host = secure && !string.IsNullOrEmpty(secureDistribution) ? secureDistribution.Trim('/') : DefaultDistribution;
        var parts = new List<string> { $"{(secure ? "https" : "http")}://{host}", cloudName, resourceType, type };
        var generated = transformation?.Generate();
        if (!string.IsNullOrEmpty(generated)) parts.Add(generated);
        if (!string.IsNullOrEmpty(source))
            parts.Add(string.Join("/", source.TrimStart('/').Split('/').Select(Uri.EscapeDataString)));
        return string.Join("/", parts);
    }
}

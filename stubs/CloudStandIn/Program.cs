// Stands in for the maker's cloud: answers the v2 paths and JSON shapes that 002's CloudApiBroker uses on the app's
// jobs (sign-in, account, agreements, translations, sync upload, firmware releases and files), from clouddata.json.
// Start: dotnet run --project stubs/CloudStandIn -- --urls http://127.0.0.1:5080  (or ASPNETCORE_URLS; port 0 takes a
// free port). Loopback only. The bound URL is printed first. State lives in memory: GET /standin/state shows it.
using System.Collections.Concurrent;
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Web;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
{
    if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsLoopback)
    {
        Console.Error.WriteLine($"CloudStandIn binds to loopback addresses only, not {url}");
        return 2;
    }
}
builder.WebHost.UseUrls(urls);
// The broker reads camelCase names case-sensitively and enums as names (its ApiJsonContext uses the string converter).
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.Converters.Add(new JsonStringEnumConverter());
    o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
    o.SerializerOptions.ReferenceHandler = ReferenceHandler.IgnoreCycles;
});

var dataPath = Path.Combine(AppContext.BaseDirectory, "clouddata.json");
var data = JsonSerializer.Deserialize<CloudData>(File.ReadAllText(dataPath),
    new JsonSerializerOptions(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } })!;
var terms = data.Translations.ToDictionary(t => t.Id);
foreach (var agreement in data.Agreements.Where(a => !terms.ContainsKey(a)))
    throw new InvalidDataException($"Agreement {agreement} has no translation term in {dataPath}");
const int tokenLifetime = 3600;

// Firmware files: the names parse with 002's Firmware.FromFile; the content is generated (see MakeFirmware).
var firmwares = data.FirmwareReleases
    .SelectMany(r => r.Firmwares.Select(f => (File: f, r.ReleaseDate)))
    .DistinctBy(f => f.File)
    .Select(f => MakeFirmware(f.File, f.ReleaseDate, data.FirmwareBodySize))
    .ToDictionary(f => f.Id);
var firmwareByFile = firmwares.Values.ToDictionary(f => f.FileName);

var accepted = data.Users.ToDictionary(u => u.Email, u => new HashSet<string>(u.AcceptedAgreements ?? []),
    StringComparer.OrdinalIgnoreCase);
var accessTokens = new ConcurrentDictionary<string, (DataUser User, DateTime Expires)>();
var refreshTokens = new ConcurrentDictionary<string, DataUser>();
var syncPackets = new List<object>();

var app = builder.Build();
app.Use(async (context, next) =>
{
    await next();
    Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
});
app.Lifetime.ApplicationStarted.Register(() =>
{
    foreach (var address in app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses)
        Console.WriteLine($"CloudStandIn listening on {address}");
});

var api = app.MapGroup("/api/v2");
var signedIn = api.MapGroup("").AddEndpointFilter(async (context, next) =>
    Caller(context.HttpContext) is null ? Results.Unauthorized() : await next(context));

api.MapPost("/Authentication/Login", (CloudAuthenticationRequest request) =>
{
    var user = data.Users.FirstOrDefault(u =>
        string.Equals(u.Email, (request.Email ?? request.UserName)?.Trim(), StringComparison.OrdinalIgnoreCase));
    return user is null || user.Password != request.Password ? Refused("Login", "InvalidEmailOrPassword") : Issue(user);
});
api.MapPost("/Authentication/RefreshToken", (CloudAuthenticationRequest request) =>
    request.RefreshToken is { } token && refreshTokens.TryRemove(token, out var user)
        ? Issue(user)
        : Refused("RefreshToken", "RefreshTokenExpired"));

signedIn.MapGet("/Account/UserInfo", (HttpContext context) =>
{
    var user = Caller(context)!;
    return Results.Ok(new UserInfoResponse
    {
        UserId = user.UserId, Name = user.Name, Email = user.Email, Roles = [.. user.Roles],
        Permissions = [.. user.Permissions ?? []]
    });
});
signedIn.MapGet("/Account/UnacceptedAgreements", (HttpContext context, string? agreements) =>
{
    var done = accepted[Caller(context)!.Email];
    lock (done)
        return Results.Ok((agreements ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Where(a => data.Agreements.Contains(a) && !done.Contains(a)).Select(a => Term(terms[a])).ToList());
});
signedIn.MapPost("/Account/AcceptAgreements", (HttpContext context, AgreementRequest request) =>
{
    var unknown = (request.Agreements ?? []).Where(a => !data.Agreements.Contains(a)).ToArray();
    if (request.Agreements is not { Count: > 0 } || unknown.Length > 0)
        return Refused("Agreements", $"Unknown agreements: {string.Join(';', unknown)}");
    var done = accepted[Caller(context)!.Email];
    lock (done) done.UnionWith(request.Agreements);
    return Results.Ok();
});

api.MapGet("/I18N/Translations", (string? tags, string? since) =>
{
    var wanted = (tags ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    var from = DateTime.TryParse(since, CultureInfo.InvariantCulture,
        DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var d) ? d : DateTime.MinValue;
    return Results.Ok(data.Translations
        .Where(t => t.Modified.ToUniversalTime() > from
            && (wanted.Length == 0 || (t.Tags ?? []).Intersect(wanted, StringComparer.OrdinalIgnoreCase).Any()))
        .Select(Term).ToList());
});

// The broker posts the deflated packet as a JSON (base64) string; SyncPacketService made it with raw deflate.
signedIn.MapPost("/Sync/Compressed", async (HttpContext context) =>
{
    JsonNode? packet;
    try
    {
        var compressed = await context.Request.ReadFromJsonAsync<byte[]>() ?? throw new InvalidDataException("Empty packet");
        using var reader = new StreamReader(new DeflateStream(new MemoryStream(compressed), CompressionMode.Decompress));
        packet = JsonNode.Parse((await reader.ReadToEndAsync()).Trim('\0'));
    }
    catch (Exception e) when (e is JsonException or InvalidDataException or InvalidOperationException)
    {
        return Refused("compressedSyncPacket", e.Message);
    }
    var counts = packet is JsonObject o
        ? o.Where(p => p.Value is JsonArray).ToDictionary(p => p.Key, p => p.Value!.AsArray().Count)
        : new Dictionary<string, int>();
    var email = Caller(context)!.Email;
    lock (syncPackets) syncPackets.Add(new { received = DateTime.UtcNow, user = email, counts, packet });
    Console.WriteLine($"sync packet from {email}: {string.Join(", ", counts.Select(c => $"{c.Key}={c.Value}"))}");
    return Results.Ok();
});

signedIn.MapGet("/FirmwareReleases/Latest", (string? peripheralType) =>
    Enum.TryParse<PeripheralType>(peripheralType, true, out var type)
    && data.FirmwareReleases.Where(r => r.PeripheralType == type && r.AccessCode is null)
        .MaxBy(r => (r.Major, r.Minor, r.Patch)) is { } release
        ? Results.Ok(Release(release))
        : Results.NotFound($"No firmware release for peripheral type {peripheralType}"));
// The id is a release id or the access code of a limited release.
signedIn.MapGet("/FirmwareReleases/{id}", (string id) =>
    data.FirmwareReleases.FirstOrDefault(r => string.Equals(r.AccessCode, id.Trim(), StringComparison.OrdinalIgnoreCase)
        || (r.AccessCode is null && Guid.TryParse(id, out var guid) && guid == r.Id)) is { } release
        ? Results.Ok(Release(release))
        : Results.NotFound("Unknown firmware release or access code"));
signedIn.MapGet("/Firmwares/{id:guid}", (Guid id) =>
    firmwares.TryGetValue(id, out var firmware) ? Results.Ok(firmware) : Results.NotFound("Unknown firmware"));
signedIn.MapGet("/Firmwares", (string? regexPattern, int? type, int? boardType, int? distributionType) =>
    Results.Ok(firmwares.Values.Where(f =>
        (string.IsNullOrEmpty(regexPattern) || Regex.IsMatch(f.Name, regexPattern, RegexOptions.None, TimeSpan.FromSeconds(1)))
        && (type is null or 0 || (int)f.Type == type)
        && (boardType is null or 0 || (int)f.BoardType == boardType)
        && (distributionType is null or 0 || (int)f.DistributionType == distributionType)).ToList()));

// The app opens these in the browser (sign up, forgot password).
app.MapGet("/Identity/Account/{page}", (string page) => Results.Text($"Bionic Connect cloud stand-in: {page}"));
app.MapGet("/standin/state", () =>
{
    lock (syncPackets)
        return Results.Ok(new
        {
            users = data.Users.Select(u => new { u.Email, acceptedAgreements = accepted[u.Email].ToArray() }),
            syncPackets = syncPackets.ToArray()
        });
});

app.Run();
return 0;

DataUser? Caller(HttpContext context)
{
    var header = context.Request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
        && accessTokens.TryGetValue(header[7..].Trim(), out var session) && session.Expires > DateTime.UtcNow
        ? session.User
        : null;
}

IResult Issue(DataUser user)
{
    var access = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
    var refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
    accessTokens[access] = (user, DateTime.UtcNow.AddSeconds(tokenLifetime));
    refreshTokens[refresh] = user;
    return Results.Ok(new CloudAuthenticationResponse { AccessToken = access, RefreshToken = refresh, ExpiresIn = tokenLifetime });
}

// A 400 problem document whose first error names a CloudValidationResponse member, as the broker's callers map it.
static IResult Refused(string field, string reason) =>
    Results.ValidationProblem(new Dictionary<string, string[]> { [field] = [reason] });

// Translation ids are "{term}_{language}", the key DbResourceManager looks up.
static TranslationTerm Term(DataTerm t) => new()
{
    Id = t.Id, TextLanguageId = "en-US", Modified = t.Modified, Note = t.Note,
    Text = t.Texts.GetValueOrDefault("en-US") ?? t.Texts.Values.First(),
    Translations = t.Texts.Select(kv => new Translation
    {
        Id = $"{t.Id}_{kv.Key}", TranslationTermId = t.Id, LanguageId = kv.Key, Text = kv.Value,
        Modified = t.Modified, Status = TranslationStatus.HumanTranslated
    }).ToList()
};

FirmwareRelease Release(DataRelease r) => new()
{
    Id = r.Id, Name = r.Name, Description = r.Description, ReleaseNotes = r.ReleaseNotes, IsActive = true,
    PeripheralType = r.PeripheralType, Major = r.Major, Minor = r.Minor, Patch = r.Patch,
    ReleaseDate = r.ReleaseDate, Created = r.ReleaseDate, Modified = r.ReleaseDate,
    Firmwares = r.Firmwares.Select(f => firmwareByFile[f]).ToList()
};

// Image = 18-byte header (the compact firmware name in ASCII, e.g. "RKK4MMR0102000", then the body length as a
// little-endian uint32) + a generated body. A ".hex" file holds the image as hex digits, as Firmware.ActualContent reads it.
static Firmware MakeFirmware(string fileName, DateTime date, int bodySize)
{
    var firmware = Firmware.FromFile(fileName, []);
    var image = new byte[18 + bodySize];
    Encoding.ASCII.GetBytes(firmware.Name).CopyTo(image, 0);
    BitConverter.TryWriteBytes(image.AsSpan(14, 4), bodySize);
    for (var i = 18; i < image.Length; i++)
        image[i] = (byte)(i * 131 + firmware.Version);
    firmware.Content = firmware.FileType == "HEX" ? Encoding.ASCII.GetBytes(Convert.ToHexString(image)) : image;
    firmware.Id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(fileName)));
    firmware.Created = firmware.Modified = date;
    return firmware;
}

record DataUser(string UserId, string Email, string Password, string Name, string[] Roles, string[]? Permissions,
    string[]? AcceptedAgreements);
record DataTerm(string Id, DateTime Modified, string[]? Tags, Dictionary<string, string> Texts, string? Note);
record DataRelease(Guid Id, PeripheralType PeripheralType, string Name, int Major, int Minor, int Patch,
    DateTime ReleaseDate, string? Description, string? ReleaseNotes, string? AccessCode, string[] Firmwares);
record CloudData(List<DataUser> Users, List<string> Agreements, List<DataTerm> Translations,
    List<DataRelease> FirmwareReleases, int FirmwareBodySize = 1024);


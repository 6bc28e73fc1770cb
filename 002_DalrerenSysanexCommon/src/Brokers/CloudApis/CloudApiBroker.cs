using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Presets;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;
using Xeptions;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis;

internal partial class CloudApiBroker : ICloudApiBroker
{
    /// <summary>
    /// All content search methods append the caller's query string to this path after a '?'.
    /// </summary>
    private const string BaseSearchPath = "api/v2/content/documents/search";

    private readonly CloudApiConfiguration cloudApiConfiguration;
    private readonly HttpClient httpClient;

    /// <summary>
    /// Shared by every JSON request and response. The constructor makes it read-only, so per-call
    /// variants must be copies, as the content and media helpers do. WhenWritingNull leaves null
    /// properties out of request bodies entirely.
    /// </summary>
    private readonly JsonSerializerOptions JsonSerializerOptions = new()
    {
        ReferenceHandler = ReferenceHandler.IgnoreCycles,
        TypeInfoResolver = ApiJsonContext.Default,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        ReadCommentHandling = JsonCommentHandling.Skip,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    /// <summary>
    /// Configures the HttpClient it is given. BaseAddress can only be set before that client has
    /// sent any request, so a client already in use elsewhere makes this throw. The default headers
    /// are added, not replaced, so reusing one client for two brokers would duplicate them.
    /// </summary>
    public CloudApiBroker(CloudApiConfiguration cloudApiConfiguration, HttpClient httpClient)
    {
        this.cloudApiConfiguration = cloudApiConfiguration;
        this.httpClient = httpClient;

        this.httpClient.BaseAddress = new Uri(this.cloudApiConfiguration.ApiBaseUrl);
        this.httpClient.DefaultRequestHeaders.Add(
            CustomRequestHeaders.App, cloudApiConfiguration.App);
        this.httpClient.DefaultRequestHeaders.Add(
            CustomRequestHeaders.AppVersion, cloudApiConfiguration.AppVersion);
        // TryParseAdd skips a malformed value instead of throwing, for example "App/1.2
        // (Platform/Android; OS/14)". A bad value means no User-Agent rather than a failed
        // constructor.
        this.httpClient.DefaultRequestHeaders.UserAgent.TryParseAdd(
            $"{cloudApiConfiguration.App}/{cloudApiConfiguration.AppVersion} " +
            $"(Platform/{cloudApiConfiguration.Platform}; " +
            $"OS/{cloudApiConfiguration.OSVersion})");
        // The configured resolver is appended after ApiJsonContext.Default, so it is consulted
        // only for types the built-in context does not know.
        if (cloudApiConfiguration.JsonTypeInfoResolver != null)
        {
            JsonSerializerOptions.TypeInfoResolverChain.Add(cloudApiConfiguration.JsonTypeInfoResolver);
        }
        // Must come after the resolver is added, because any change after this point throws
        // InvalidOperationException. Copies made with the copy constructor are writable again.
        JsonSerializerOptions.MakeReadOnly();
    }

    public async Task<UserInfoResponse> GetUserInfoAsync()
        => await GetAsync<UserInfoResponse>("api/v2/Account/UserInfo");

    public async Task ChangeAccountSettingsAsync(ChangeAccountSettingsRequest changeAccountSettingsRequest)
        => await PostWithoutResponseAsync("api/v2/Account/ChangeSettings", changeAccountSettingsRequest);

    public async Task ChangePasswordAsync(ChangePasswordRequest changePasswordRequest)
        => await PostWithoutResponseAsync("api/v2/Account/ChangePassword", changePasswordRequest);

    /// <summary>
    /// Agreements are joined with ';', so ["a","b"] becomes "agreements=a;b". An empty list sends
    /// an empty value, and a null list makes string.Join throw before any request.
    /// </summary>
    public async Task<List<TranslationTerm>> GetUnacceptedAgreementsAsync(AgreementRequest agreementRequest)
        => await GetAsync<List<TranslationTerm>>(
                $"api/v2/Account/UnacceptedAgreements?agreements={string.Join(';', agreementRequest.Agreements)}")
            .ConfigureAwait(false);

    public async Task AcceptAgreementsAsync(AgreementRequest agreementRequest)
        => await PostWithoutResponseAsync("api/v2/Account/AcceptAgreements", agreementRequest);

    /// <summary>
    /// Sends a request to the server to pre-register the user. 
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task PostCloudRegistrationAsync(CloudAuthenticationRequest cloudAuthenticationRequest)
        => await PostWithoutResponseAsync(
            "api/v2/Authentication/Register", cloudAuthenticationRequest);

    /// <summary>
    /// Sends a request to resend registration email. 
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task PostCloudResendRegistrationEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest)
        => await PostWithoutResponseAsync(
            "api/v2/Authentication/Register/ResendEmail", cloudAuthenticationRequest);

    /// <summary>
    /// Sends a request to the server to confirm the email of a user. 
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task PostCloudConfirmEmailAsync(CloudAuthenticationRequest cloudAuthenticationRequest)
        => await PostWithoutResponseAsync(
            "api/v2/Authentication/ConfirmEmail", cloudAuthenticationRequest);

    /// <summary>
    /// Sends a request to the server to send a 'forgot password' email.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task PostCloudForgotPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest)
        => await PostWithoutResponseAsync(
            "api/v2/Authentication/ForgotPassword", cloudAuthenticationRequest);

    /// <summary>
    /// Sends a request to the server to reset a password for the user.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task PostCloudResetPasswordAsync(CloudAuthenticationRequest cloudAuthenticationRequest)
        => await PostWithoutResponseAsync(
            "api/v2/Authentication/ResetPassword", cloudAuthenticationRequest);

    /// <summary>
    /// Sends a request to the server to verify the reset password token of a user.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task PostCloudVerifyResetPasswordTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest)
        => await PostWithoutResponseAsync(
            "api/v2/Authentication/ResetPassword/VerifyToken", cloudAuthenticationRequest);

    /// <summary>
    /// Sends a POST request to the specified endpoint to authenticate a user.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task<CloudAuthenticationResponse> PostCloudSignInAsync(CloudAuthenticationRequest cloudAuthenticationRequest)
        => await PostAsync<CloudAuthenticationRequest, CloudAuthenticationResponse>(
            "api/v2/Authentication/Login", cloudAuthenticationRequest);

    /// <summary>
    /// Sends a POST request to the specified endpoint to perform an refresh token request using the provided authentication request.
    /// </summary>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public async Task<CloudAuthenticationResponse> PostCloudRefreshTokenAsync(CloudAuthenticationRequest cloudAuthenticationRequest)
    => await PostAsync<CloudAuthenticationRequest, CloudAuthenticationResponse>(
        "api/v2/Authentication/RefreshToken", cloudAuthenticationRequest);

    /// <summary>
    /// Builds a fresh copy per call. Content responses use lower snake_case, for example
    /// CurrentPage maps to "current_page", and property names are matched case-insensitively.
    /// </summary>
    private JsonSerializerOptions GetContentSerializerOptions()
        => new(this.JsonSerializerOptions)
        {
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
            PropertyNameCaseInsensitive = true
        };

    public async Task<PagedContentManagementResult<T>> GetPagedContentAsync<T>( string queryString, CancellationToken cancellationToken)
        => await GetAsync<PagedContentManagementResult<T>>($"{BaseSearchPath}?{queryString}", GetContentSerializerOptions(), cancellationToken)
            .ConfigureAwait(false);

    public async Task<string> GetRawContentAsync(string queryString, CancellationToken cancellationToken)
        => await GetStringAsync($"{BaseSearchPath}?{queryString}", cancellationToken)
            .ConfigureAwait(false);

    public async Task<ContentManagementResult<T>> GetContentAsync<T>( string queryString, CancellationToken cancellationToken)
        => await GetAsync<ContentManagementResult<T>>($"{BaseSearchPath}?{queryString}", GetContentSerializerOptions(), cancellationToken)
            .ConfigureAwait(false);

    /// <summary>
    /// Perform a generic Http GET call, with headers and deserializes the response.
    /// </summary>
    private async ValueTask<T?> GetAsync<T>(string relativeUrl, JsonSerializerOptions? serializerOptions = null, CancellationToken cancellationToken = default)
    {
        // Runs before every request so a token changed in the configuration applies to the next
        // call.
        using var request = CreateRequest(HttpMethod.Get, relativeUrl);
        var response = await httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
        // Checks the status before reading the body, so error bodies never reach the JSON
        // deserializer.
        await ValidateResponseAsync(response, cancellationToken).ConfigureAwait(false);
        // A body of JSON null yields null here, even though the public wrappers declare non-null
        // return types.
        return await FromResponseAsync<T>(response, serializerOptions, cancellationToken).ConfigureAwait(false);
    }

    private async ValueTask<string> GetStringAsync(string relativeUrl, CancellationToken cancellationToken = default)
    {
        using var request = CreateRequest(HttpMethod.Get, relativeUrl);
        var response = await httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
        await ValidateResponseAsync(response, cancellationToken).ConfigureAwait(false);
        return await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
    }


    /// <summary>
    /// Perform a generic Http POST call, with headers, serializes request and deserializes the response.
    /// </summary>
    private async ValueTask<TResult?> PostAsync<TRequest, TResult>(string relativeUrl, TRequest content, string? mimeType = null, JsonSerializerOptions? serializerOptions = null)
    {
        var response = await PostContentAsync(httpClient, relativeUrl, content, mimeType);
        // POST calls take no cancellation token, so validation and reading cannot be cancelled.
        await ValidateResponseAsync(response, CancellationToken.None).ConfigureAwait(false);
        return await FromResponseAsync<TResult>(response, serializerOptions).ConfigureAwait(false);
    }

    /// <summary>
    /// Perform a generic Http POST call, with headers, serializes request and forget the response.
    /// </summary>
    private async ValueTask PostWithoutResponseAsync<TRequest>(string relativeUrl, TRequest content, string? mimeType = null)
    {
        HttpResponseMessage response = await PostContentAsync(httpClient, relativeUrl, content, mimeType).ConfigureAwait(false);
        await ValidateResponseAsync(response, CancellationToken.None);
    }

    private async Task<HttpResponseMessage> PostContentAsync<T>(HttpClient httpClient, string relativeUrl, T content, string? mimeType)
    {
        // The raw stream path needs both the gzip MIME type and a Stream. Anything else is
        // serialized as JSON, so a byte[] is sent as a base64 JSON string.
        if (mimeType == "application/gzip" && content is Stream stream)
        {
            // Disposing the content after the response also disposes the stream it wraps.
            using var streamContent = new StreamContent(stream);
            // Marks the body as already gzip-encoded. The bytes are sent exactly as given and are
            // not compressed here.
            streamContent.Headers.ContentEncoding.Add("gzip");
            using var request = CreateRequest(HttpMethod.Post, relativeUrl);
            request.Content = streamContent;
            return await httpClient.SendAsync(request).ConfigureAwait(false);
        }

        using var jsonRequest = CreateRequest(HttpMethod.Post, relativeUrl);
        jsonRequest.Content = JsonContent.Create(content, options: JsonSerializerOptions);
        return await httpClient.SendAsync(jsonRequest).ConfigureAwait(false);
    }

    private async Task<T?> FromResponseAsync<T>(HttpResponseMessage httpResponseMessage, JsonSerializerOptions? serializerOptions = null, CancellationToken cancellationToken = default)
        => await httpResponseMessage.Content.ReadFromJsonAsync<T>(serializerOptions ?? JsonSerializerOptions, cancellationToken).ConfigureAwait(false);

    /// <summary>
    /// Only 2xx passes. Any redirect status that reaches this point is treated as an error.
    /// </summary>
    private async ValueTask ValidateResponseAsync(HttpResponseMessage response, CancellationToken cancellationToken)
    {
        if ((int)response.StatusCode is >= 200 and <= 299)
        {
            return;
        }

        // The body is read before throwing so the server's error text travels inside
        // CloudApiException.
        var innerError = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

        // When the reason phrase is null, the fallback text becomes the inner exception's message.
        var exception = new Exception(response.ReasonPhrase ?? "Unknown Response Reason Phrase");

        switch (response.StatusCode)
        {
            // 401 gets its own exception type so callers can tell an expired or missing token
            // apart from other failures.
            case System.Net.HttpStatusCode.Unauthorized:
                throw new UnauthorizedAccessException(response.ReasonPhrase, exception);
            case System.Net.HttpStatusCode.BadRequest:
                throw new CloudApiException(response.ReasonPhrase, exception, innerError);
            default:
                throw new CloudApiException(response.ReasonPhrase, exception, innerError);
        }
    }

    /// <summary>
    /// Creates a request that carries the token: ApiV1 sends it in an "api_key" header, otherwise
    /// it is sent as a Bearer Authorization header.
    /// </summary>
    private HttpRequestMessage CreateRequest(HttpMethod method, string relativeUrl)
    {
        var request = new HttpRequestMessage(method, relativeUrl);
        if (cloudApiConfiguration.ApiV1)
        {
            request.Headers.Add("api_key", this.cloudApiConfiguration.AccessToken);
        }
        else
        {
            request.Headers.Authorization = new AuthenticationHeaderValue(
                "Bearer", this.cloudApiConfiguration.AccessToken);
        }
        return request;
    }
}

/*
 * Sends JSON and raw-byte HTTP requests through an HttpClient taken from Manager's service
 * provider and wraps JSON replies in JsonResponse. The public JSON helpers all call RequestJson,
 * which adds the caller's headers and a JSON Accept header, picks the verb, and passes the status
 * and body to the JsonResponse constructor. JsonResponse reshapes bare boolean, integer and array
 * bodies into objects before parsing them into a dictionary. Send failures are handled
 * differently: RequestJson logs them and returns null, while PostBinary logs them and rethrows.
 */
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

using Microsoft.Extensions.Logging;

namespace Dalreren.Sysanex.Common.Utils;

public static class HttpClientUtils
{
    public enum RequestType { POST, PUT, DELETE, GET }

    /// <summary>
    /// Throws when no HttpClient is registered. Each header pair is added to the client's
    /// DefaultRequestHeaders, not to a single request message, so it applies to every later request
    /// sent through that client instance.
    /// </summary>
    private static HttpClient GetHttpClient(List<KeyValuePair<string, string>> headers = null)
    {
        HttpClient httpClient = Manager.Instance.GetService<HttpClient>() ?? throw new Exception("HttpClient not found in service provider");
        if (headers is not null)
        {
            foreach (var header in headers)
            {
                httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
            }
        }

        return httpClient;
    }

    public static async Task<JsonResponse> GetJson(string url, List<KeyValuePair<string, string>> headers = null)
        => await RequestJson(RequestType.GET, url, null, headers);


    public static async Task<JsonResponse> PostJson(string url, string json, List<KeyValuePair<string, string>> headers = null)
        => await RequestJson(RequestType.POST, url, json, headers);

    /// <summary>
    /// Returns the numeric status code for any response, including error codes such as 404. Only a
    /// failure to send raises an exception, which is logged and then rethrown to the caller.
    /// </summary>
    public static async Task<int> PostBinary(string url, byte[] bytes, List<KeyValuePair<string, string>>? headers = null)
    {
        try
        {
            var client = GetHttpClient(headers);

            var content = new ByteArrayContent(
                bytes
            );

            var resp = await client.PostAsync(url,content);
            return ((int)resp.StatusCode);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Byte content request failed");
            throw;
        }
    }

    public static async Task<JsonResponse> PutJson(string url, string json, List<KeyValuePair<string, string>> headers = null)
        => await RequestJson(RequestType.PUT, url, json, headers);


    public static async Task<JsonResponse> DeleteJson(string url, List<KeyValuePair<string, string>> headers = null)
        => await RequestJson(RequestType.DELETE, url, null, headers);


    private static async Task<JsonResponse> RequestJson(RequestType type, string url, string json = null, List<KeyValuePair<string, string>> headers = null)
    {
        Uri uri = new (url);
        HttpClient httpClient = GetHttpClient(headers);
        // The Accept value is added to the default headers only when not already present.
        var accept = new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json");
        if (!httpClient.DefaultRequestHeaders.Accept.Contains(accept))
            httpClient.DefaultRequestHeaders.Accept.Add(accept);
        // A null or empty json string gives null content, so a POST or PUT is sent with no body;
        // GET and DELETE never use content.
        StringContent content = !string.IsNullOrEmpty(json) ? new StringContent(json, Encoding.UTF8, "application/json") : null;
        HttpResponseMessage resp = null;
        try
        {
            resp = type switch
            {
                RequestType.POST => await httpClient.PostAsync(uri, content),
                RequestType.PUT => await httpClient.PutAsync(uri, content),
                RequestType.DELETE => await httpClient.DeleteAsync(uri),
                _ => await httpClient.GetAsync(uri),
            };
        }
        catch (Exception e) 
        {
            logger.LogError(e, "Error sending");
        }

        // Null reaches callers only when sending threw; any HTTP status, successful or not,
        // produces a JsonResponse.
        if (resp is null) return null;

        var jsonStr = await resp.Content.ReadAsStringAsync();
        return new(((int)resp.StatusCode), type, jsonStr);
    }

    public class JsonResponse
    {
        public Dictionary<string, object> JsonDictionary { get; private set; }

        public string JsonString { get; private set; }
        public RequestType RequestType { get; private set; }

        /// <summary>
        /// The Status code of the response
        /// </summary>
        public int StatusCode { get; private set; }

        /// <summary>
        /// Parse failures never escape the constructor: JsonString keeps the text while
        /// JsonDictionary stays null. A null body leaves both of them null.
        /// </summary>
        public JsonResponse(int statusCode, RequestType requestType, string jsonStr)
        {
            JsonDictionary = null;
            if (jsonStr is not null)
            {

                // The text is parsed as an object unless it does not start with '{'.
                var isObject = true;

                // Bare scalars are wrapped so they parse as objects: a body of True becomes {
                // "returnCode":true} and 42 becomes { "returnCode":42}, each giving a dictionary
                // with one returnCode key.
                if (bool.TryParse(jsonStr, out bool b))
                {
                    JsonString = "{ \"returnCode\":" + b.ToString().ToLower() + "}";
                }
                else
                {
                    if (int.TryParse(jsonStr, out int i))
                    {
                        JsonString = "{ \"returnCode\":" + i.ToString() + "}";
                    }
                    else
                    {
                        JsonString = jsonStr.Trim();
                        isObject = jsonStr.StartsWith('{');
                    }
                }

                try
                {
                    try
                    {
                        if (isObject)
                        {
                            JsonDictionary = JsonSerializer.Deserialize<Dictionary<string, object>>(JsonString);
                        }
                        else
                        {
                            // A non-object body such as [1,2] is parsed as a list and stored under
                            // the single key data; its values stay System.Text.Json elements, not
                            // converted CLR types.
                            var data = JsonSerializer.Deserialize<List<object>>(JsonString);
                            JsonDictionary = new()
                            {
                                ["data"] = data
                            };
                        }

                    }
                    catch (Exception ex)
                    {
                        // Logs the error and the first 100 characters of the raw body, then
                        // rethrows to the outer handler, which only traces it.
                        logger.LogError(ex, "Unable to parse json");
                        var excerpt = jsonStr.Substring(0, Math.Min(100, jsonStr.Length));
                        logger.LogError("{excerpt}", excerpt);
                        throw;
                    }
                }

                catch (Exception ex)
                {
                    logger.LogTrace("Unable to parse json dictionary.  Should be no biggie! {ex.Message}", ex);
                }
            }

            RequestType = requestType;
            StatusCode = statusCode;

        }
    }

    private static readonly ILogger logger = Manager.Instance.LoggerFactory.CreateLogger(typeof(HttpClientUtils));
}

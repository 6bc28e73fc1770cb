/*
 * Thin async wrappers over the public Chuck Norris joke API. Each builds a URL under BaseUrl and
 * passes it to GetWebRequest. GetWebRequest performs the GET and deserializes the JSON body into
 * the requested type.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Dalreren.Sysanex.Common.Utils {
    public static class ChuckNorris {
        public const string BaseUrl = "https://api.chucknorris.io/jokes";

        public static async Task<List<string>> GetCategories() =>
            await GetWebRequest<List<string>>(BaseUrl + "/categories");

        public static async Task<Joke> GetRandomJoke() =>
            await GetWebRequest<Joke>($"{BaseUrl}/random");

        public static async Task<Joke> GetRandomJokeFromCategory(string category) =>
            await GetWebRequest<Joke>($"{BaseUrl}/random?category={category}");

        public static async Task<List<Joke>> GetJokesFromSearch(string search) {
            // A null search is sent as an empty query, and the text is percent-escaped; the
            // category in GetRandomJokeFromCategory is inserted as given.
            var result = await GetWebRequest<JokesResult>($"{BaseUrl}/search?query={Uri.EscapeDataString(search ?? "")}");
            // Covers a null response, a null list and an empty list alike, so callers always get a
            // list and never null.
            if (result is {result: { Count: > 0 }})
                return result.result;

            return new List<Joke>();
        }

        /// <summary>
        /// Throws HttpRequestException on a non-success status. The result can be null if the body
        /// is the JSON literal null.
        /// </summary>
        private static async Task<T> GetWebRequest<T>(string url) {
            var client = new HttpClient();
            using var response = await client.GetAsync(url);
            response.EnsureSuccessStatusCode();
            var jokeJson = await response.Content.ReadAsStringAsync();

            return JsonSerializer.Deserialize<T>(jokeJson);
        }

        public class Joke {
            [JsonPropertyName("categories")]
            public string[] Categories { get; set; }
            [JsonPropertyName("created_at")]
            public string Created_at { get; set; }
            [JsonPropertyName("icon_url")]
            public string Icon_url { get; set; }
            [JsonPropertyName("id")]
            public string Id { get; set; }
            [JsonPropertyName("updated_at")]
            public string Updated_at { get; set; }
            [JsonPropertyName("url")]
            public string Url { get; set; }
            [JsonPropertyName("value")]
            public string Value { get; set; }
        }

        private class JokesResult {
            /// <summary>
            /// These properties carry no name attributes, so they bind by their C# names,
            /// case-sensitively by default; the lowercase result matches a "result" field.
            /// </summary>
            public string Total { get; set; }
            public List<Joke> result { get; set; }
        }
    }
}

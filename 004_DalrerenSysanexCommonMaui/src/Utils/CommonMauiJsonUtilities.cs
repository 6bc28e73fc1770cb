/*
 * Builds shared, read-only JSON serializer options from a source-generated context that covers the
 * certificate and credential model types.
 */
#nullable disable

using System.Text.Json;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Certificates;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;

namespace Dalreren.Sysanex.Common.Maui.Utils
{
    public partial class CommonMauiJsonUtilities
    {
        /// <summary>
        /// Built once when the type initializes, whereas each CreateDefaultOptions call returns a
        /// new instance.
        /// </summary>
        public static JsonSerializerOptions DefaultOptions { get; } = CreateDefaultOptions();

        public static JsonSerializerOptions CreateDefaultOptions()
        {
            // The copy keeps the context as type resolver, which the parameterless MakeReadOnly
            // requires.
            var Options = new JsonSerializerOptions(JsonContext.Default.Options);
            Options.MakeReadOnly();
            return Options;
        }

        [JsonSerializable(typeof(SafeCertificate))]
        [JsonSerializable(typeof(BionicCredential))]
        internal sealed partial class JsonContext : JsonSerializerContext
        {
        }
    }
}

/*
 * Shape of a JSON cloud authentication response, mapped by System.Text.Json attributes. Short and
 * snake-case JSON keys map onto these properties, and "at" fills Created.
 */
using System;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications
{
	class CloudAuthenticationResponseV1
	{
		[JsonPropertyName("at")]
		public DateTime Created { get; set; }

		[JsonPropertyName("statusCode")]
		public int StatusCode { get; set; }

		[JsonPropertyName("error")]
		public string Error { get; set; }

		[JsonPropertyName("user")]
		public LegacyUser User { get; set; }

		[JsonPropertyName("api_key")]
		public string Api_key { get; set; }

		[JsonPropertyName("seconds_ttl")]
		public int Seconds_ttl { get; set; }
	}
}

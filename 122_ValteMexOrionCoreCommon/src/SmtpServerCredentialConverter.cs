/*
 * A Json.NET converter that reads Credential values and chooses the concrete type from the
 * properties the JSON object carries. CanWrite is false, so Json.NET does not route writing
 * through WriteJson.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using System;
using System.Linq;

namespace ValteMex.Orion.Core.Common
{
	public class SmtpServerCredentialConverter : JsonConverter
	{
		public override bool CanRead => true;

		public override bool CanWrite => false;

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotImplementedException();
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			JObject j = JObject.Load(reader);
			var props = j.Properties().Select(p => p.Name).ToList();
			// Both property names must be present, matched case-sensitively. {"Username":…,
			// "Password":…} becomes SmtpServerCredential; any other object, including one with
			// only Username, becomes OAuth2Credential.
			if (props.Contains(nameof(SmtpServerCredential.Username)) && props.Contains(nameof(SmtpServerCredential.Password)))
			{
				return j.ToObject<SmtpServerCredential>();
			}
			else
			{
				return j.ToObject<OAuth2Credential>();
			}
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Credential);
		}
	}
}

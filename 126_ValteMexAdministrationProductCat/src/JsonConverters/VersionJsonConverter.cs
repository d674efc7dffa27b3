/*
 * Newtonsoft converter that reads a System.Version from its string and writes it with all four
 * components filled in.
 */
using Newtonsoft.Json;
using System;

namespace ValteMex.Administration.ProductCatalog.Model.JsonConverters
{
	public class VersionJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Version);
		}

		public override bool CanWrite { get { return true; } }

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			var version = value as Version;
			if (version == null)
			{
				return;
			}
			serializer.Serialize(writer, EnsureTrailingZeroes(version).ToString());
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return new Version(reader.Value.ToString());
		}

		private Version EnsureTrailingZeroes(Version version)
		{
			return new Version(version.Major, version.Minor, Math.Max(0, version.Build), Math.Max(0, version.Revision));
		}
	}
}

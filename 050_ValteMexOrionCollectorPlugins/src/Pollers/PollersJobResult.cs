using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;
using ValteMex.Orion.Pollers.Framework;
using JsonSerializationHelper = ValteMex.Serialization.Json.SerializationHelper;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
	/// <summary>
	/// Final output of a job: one wrapper per poller result, transported as JSON or, in older
	/// paths, XML.
	/// </summary>
	[Serializable]
	[DataContract(Name = "PollersJobResult", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[KnownType(typeof(PollerResultBase))]
	public class PollersJobResult
	{
		[DataMember]
		public List<PollerResultWrapper> Results { get; set; }

		public PollersJobResult()
		{
			Results = new List<PollerResultWrapper>();
		}
		
		/// <summary>
		///     Serialization of the PollersJobResult object into JSON.
		/// </summary>
		/// <returns>The JSON string representation of the object.</returns>
		public String ToJsonString()
		{
			return JsonSerializationHelper.ToJson(this);
		}

		/// <summary>
		///		Serialization of the PollersJobResult object into JSON.
		/// </summary>
		/// <param name="stream">Stream to which PollersJobResult will be serialized.</param>
		public void ToJson(Stream stream)
		{
			// Streams directly instead of building a string, which avoids one large intermediate
			// copy for big result sets.
			JsonSerializationHelper.Serialize(stream, this);
		}

		/// <summary>
		///     Deserialization of the PollersJobResult object from JSON.
		/// </summary>
		/// <param name="json">JSON representation.</param>
		/// <returns>The instance of the PollersJobResult object.</returns>
		public static PollersJobResult FromJsonString(String json)
		{
			return JsonSerializationHelper.FromJson<PollersJobResult>(json);
		}

		/// <summary>
		///	Deserialization of the PollersJobResult object from JSON data in a stream.
		/// </summary>
		/// <param name="stream">Stream containing JSON representation.</param>
		/// <returns>The instance of the PollersJobResult object.</returns>
		public static PollersJobResult FromJson(Stream stream)
		{
			return JsonSerializationHelper.Deserialize<PollersJobResult>(stream);
		}

		[Obsolete("Start using Json format")]
		public String ToXmlString()
		{				
			return SerializationHelper.ToXmlString(this, GetKnownTypes());
		}

		/// <param name="xml">Stream to which serialized XML will be written</param>
		[Obsolete("Start using Json format")]
		public void ToXmlString(Stream xml)
		{
			// Writes into the caller's stream; the stream is not created here.
			SerializationHelper.ToXmlStream(this, GetKnownTypes(), false, xml);
		}

		/// <summary>
		/// Results contain derived PollerResultBase types, so every subclass must be known to the
		/// XML serializer.
		/// </summary>
		private static IEnumerable<Type> GetKnownTypes()
		{						
			var knownTypes = SerializationHelper.GetAllInheritedTypesWithCache(typeof (PollerResultBase));						
			return knownTypes;
		}

		public static PollersJobResult FromXmlString(String xml)
		{
			return SerializationHelper.FromXmlString<PollersJobResult>(xml, GetKnownTypes());
		}

		/// <summary>
		/// The stream overload lets the preprocessing stage rewind and retry the same buffer after
		/// a failed JSON read.
		/// </summary>
		public static PollersJobResult FromXmlString(Stream xml)
		{
			return SerializationHelper.FromXmlString<PollersJobResult>(xml, GetKnownTypes());
		}
	}
}

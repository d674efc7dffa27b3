/*
 * Data contract for a pollers job: poller configurations, per-poller settings keyed by integer,
 * and global settings. It round-trips through both XML and JSON.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;
using ValteMex.Orion.Pollers.Framework;
using JsonSerializationHelper = ValteMex.Serialization.Json.SerializationHelper;


namespace ValteMex.Orion.Collector.Plugins.Pollers
{
	[Serializable]
	[DataContract(Name = "PollersJobDescription", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class PollersJobDescription
	{
		[DataMember]
		public List<PollerConfiguration> Pollers { get; set; }
		[DataMember]
		public Dictionary<Int32, SettingsBase> Settings { get; set; }
		[DataMember]
		public GlobalSettingsBase GlobalSettings { get; set; }

		public PollersJobDescription()
		{
			// Both collections start empty, so a description built in code can be filled without
			// null checks.
			Pollers = new List<PollerConfiguration>();
			Settings = new Dictionary<Int32, SettingsBase>();
		}

		[Obsolete("Start using Json format")]
		public String ToXmlString()
		{
			// The settings properties are declared as base types, so every subclass of
			// GlobalSettingsBase and PollerSettingsBase is passed as a known type to let the
			// serializer handle the concrete settings.
			List<Type> knownTypes = new List<Type>();
			knownTypes.AddRange(SerializationHelper.GetAllInheritedTypesWithCache(typeof(GlobalSettingsBase)));
			knownTypes.AddRange(SerializationHelper.GetAllInheritedTypesWithCache(typeof(PollerSettingsBase)));
			return SerializationHelper.ToXmlString(this, knownTypes);
		}

		public static PollersJobDescription FromXmlString(String xml)
		{
			List<Type> knownTypes = new List<Type>();
			// This must build the same known-type list as ToXmlString, or XML that holds a derived
			// settings type fails to deserialize.
			knownTypes.AddRange(SerializationHelper.GetAllInheritedTypesWithCache(typeof(GlobalSettingsBase)));
			knownTypes.AddRange(SerializationHelper.GetAllInheritedTypesWithCache(typeof(PollerSettingsBase)));
			return SerializationHelper.FromXmlString<PollersJobDescription>(xml, knownTypes);
		}

		/// <summary>
		///     Serialization of the PollersJobDescription object into JSON.
		/// </summary>
		/// <returns>The JSON string representation of the object.</returns>
		public String ToJsonString()
		{
			// JSON goes through the JSON helper alone, with no known-type list.
			return JsonSerializationHelper.ToJson(this);
		}

		/// <summary>
		///     Deserialization of the PollersJobDescription object from JSON.
		/// </summary>
		/// <param name="json">JSON representation.</param>
		/// <returns>The instance of the PollersJobDescription object.</returns>
		public static PollersJobDescription FromJsonString(String json)
		{
			return JsonSerializationHelper.FromJson<PollersJobDescription>(json);
		}
	}
}

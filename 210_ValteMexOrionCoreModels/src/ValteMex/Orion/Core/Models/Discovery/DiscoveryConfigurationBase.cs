using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> A discovery of a profile on a polling engine, with the configuration of each plug-in taking part. </summary>
	[DataContract(Name = "DiscoveryConfigurationBase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryConfigurationBase
	{
		[DataMember]
		public int EngineId { get; set; }

		[DataMember]
		public int ProfileId { get; set; }

		[DataMember]
		public List<DiscoveryPluginConfigurationBase> PluginConfigurations { get; set; } = new List<DiscoveryPluginConfigurationBase>();

		public void AddDiscoveryPluginConfiguration(DiscoveryPluginConfigurationBase configuration)
		{
			PluginConfigurations.Add(configuration);
		}

		/// <summary> The configuration of the given plug-in type, or null when that plug-in takes no part. </summary>
		public T GetDiscoveryPluginConfiguration<T>() where T : DiscoveryPluginConfigurationBase
		{
			return PluginConfigurations.OfType<T>().FirstOrDefault();
		}
	}
}

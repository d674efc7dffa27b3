/*
 * Data contract describing one discovery plugin, with defaults set by the constructor; ModuleName
 * and RootPath get no default and start null.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	[DataContract(Name = "DiscoveryPluginInfo", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryPluginInfo
	{
		[DataMember]
		public int ProcessingOrder { get; set; }

		[DataMember]
		public string PluginTypeName { get; set; }

		[DataMember]
		public string PluginAssemblyName { get; set; }

		[DataMember]
		public string ModuleName { get; set; }

		[DataMember]
		public string RootPath { get; set; }

		/// <summary>
		/// Lists which DiscoveryPollingEngineType values the plugin runs on.
		/// </summary>
		[DataMember]
		public DiscoveryPollingEngineType[] SupportedPollingEngineTypes { get; set; }

		/// <summary>
		/// DataContractSerializer does not run constructors when deserializing, so these defaults
		/// apply only to instances created in code.
		/// </summary>
		public DiscoveryPluginInfo()
		{
			ProcessingOrder = 0;
			PluginAssemblyName = string.Empty;
			PluginTypeName = string.Empty;
			// By default RemoteCollector is left out.
			SupportedPollingEngineTypes = new[]
				{
					DiscoveryPollingEngineType.Primary,
					DiscoveryPollingEngineType.Additional
				};
		}
	}
}

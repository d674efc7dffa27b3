/*
 * Describes a discovery plugin as a serializable data contract: its type and assembly names,
 * module, root path, processing order and the polling engine kinds it supports, with defaults set
 * by the constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	[Serializable]
	[DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion", Name = "DiscoveryPluginInfo")]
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

		[DataMember]
		public DiscoveryPollingEngineType[] SupportedPollingEngineTypes { get; set; }

		public DiscoveryPluginInfo()
		{
			ProcessingOrder = 0;
			// ModuleName and RootPath get no default here, so they stay null until assigned.
			PluginAssemblyName = string.Empty;
			PluginTypeName = string.Empty;
			// By default RemoteCollector is left out, so only Primary and Additional engines are
			// listed as supported.
			SupportedPollingEngineTypes = new[] { DiscoveryPollingEngineType.Primary, DiscoveryPollingEngineType.Additional };
		}
	}

	public enum DiscoveryPollingEngineType
	{
		Primary,
		Additional,
		RemoteCollector
	}
}

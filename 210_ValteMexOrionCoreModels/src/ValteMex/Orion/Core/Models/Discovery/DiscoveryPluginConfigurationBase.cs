using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> The settings one discovery plug-in is given for a discovery (derived per plug-in). </summary>
	[DataContract(Name = "DiscoveryPluginConfigurationBase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public abstract class DiscoveryPluginConfigurationBase
	{
	}
}

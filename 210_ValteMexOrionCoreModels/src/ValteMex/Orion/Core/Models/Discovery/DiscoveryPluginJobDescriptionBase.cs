using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> What the discovery job runs of one plug-in (derived per plug-in). </summary>
	[DataContract(Name = "DiscoveryPluginJobDescriptionBase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public abstract class DiscoveryPluginJobDescriptionBase
	{
	}
}

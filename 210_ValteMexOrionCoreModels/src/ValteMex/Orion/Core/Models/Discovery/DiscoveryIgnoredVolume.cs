using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	[DataContract(Name = "DiscoveryIgnoredVolume", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryIgnoredVolume
	{
	}
}

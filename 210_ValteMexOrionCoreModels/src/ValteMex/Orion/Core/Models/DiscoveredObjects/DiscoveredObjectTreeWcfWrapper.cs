using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	[DataContract(Name = "DiscoveredObjectTreeWcfWrapper", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveredObjectTreeWcfWrapper
	{
	}
}

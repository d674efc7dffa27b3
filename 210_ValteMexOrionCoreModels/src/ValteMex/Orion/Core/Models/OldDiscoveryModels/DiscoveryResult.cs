using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
	[DataContract(Name = "DiscoveryResult", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryResult
	{
	}
}

using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
	/// <summary>
	/// The state of a node in the discovery results that the result lists are filtered by. No
	/// caller in the tree names a value.
	/// </summary>
	[DataContract(Name = "DiscoveryNodeStatus", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Flags]
	public enum DiscoveryNodeStatus
	{
	}
}

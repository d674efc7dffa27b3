/*
 * Inventory result that lists poller types. Validate returns false until PollerTypes is set,
 * because the constructor leaves it null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.Results.Inventory
{
	public class WmiSerialNumberInventoryResult : InventoryResultBase
	{
		[DataMember]
		public IEnumerable<string> PollerTypes { get; set; }

		public WmiSerialNumberInventoryResult()
		{
			PollerTypes = null;
		}

		public bool Validate()
		{
			return PollerTypes != null;
		}
	}
}

/*
 * Describes one discovered link from a source node to a mapped node, with optional interface
 * endpoints on each side, and reports how many identifiers define that link.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	[Obsolete("Topology componetization cleanup, moved to Topology package", false)]
	public class TopologyConnection
	{
		public int DiscoveryProfileID { get; set; }
		public int SourceNodeID { get; set; }
		public int? SourceInterfaceID { get; set; }
		public int MappedNodeID { get; set; }
		public int? MappedInterfaceID { get; set; }
		public string SrcType { get; set; }
		public string DestType { get; set; }
		public int DataSourceNodeID { get; set; }
		public string LayerType { get; set; }
		public string LinkType { get; set; }
		/// <summary>
		/// Counts the endpoint identifiers that are set: 2 node IDs plus 1 for each interface ID
		/// present, so two interfaces give 4, one gives 3 and none gives 2.
		/// </summary>
		public int Count
		{
			get
			{
				// minimum for connection is source node id and destination node id
				int count = 2;
				if (SourceInterfaceID.HasValue)
				{
					count++;
				}
				if (MappedInterfaceID.HasValue)
				{
					count++;
				}

				return count;
			}
		}
	}
}

using System;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// One row of the TopologyData table: a link from a source node (and interface) to a mapped
	/// node (and interface), as found from the data source node (TopologyDataDAL).
	/// </summary>
	[Serializable]
	public class TopologyData
	{
		public int? DiscoveryProfileID { get; set; }
		public int SourceNodeID { get; set; }
		public int? SourceInterfaceID { get; set; }
		public int MappedNodeID { get; set; }
		public int? MappedInterfaceID { get; set; }
		public string SrcType { get; set; }
		public string DestType { get; set; }
		public int DataSourceNodeID { get; set; }
	}
}

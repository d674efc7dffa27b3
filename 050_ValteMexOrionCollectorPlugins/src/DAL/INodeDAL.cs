using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Collector.Plugins.BL;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	public interface INodeDAL
	{
		/// <summary>
		/// For Node with NodeId returns Node object.
		/// </summary>
		/// <param name="id">id of node</param>
		Node GetNode(Int32 id);
		/// <summary>
		/// Synchronizes the selected node.
		/// </summary>
		void SynchronizeNode(Node node);
		/// <summary>
		/// Synchronizes the selected nodes.
		/// </summary>
		void SynchronizeNodes(IEnumerable<Node> nodes);
		IEnumerable<Node> GetAllNodes();
		IEnumerable<Node> GetAllNodes(string legacyEngine);
		ILookup<int,int> GetNodesIdPerEngineId();
		/// <summary>
		/// Reads the stored boot data for a node and returns the uptime, the last boot time and the
		/// time of the last uptime poll in UTC.
		/// </summary>
		void UpdateNodeLastBootData(int nodeID, out float systemUpTime, out DateTime lastBoot,
			out DateTime lastSystemupTimePollUtc);
	}
}

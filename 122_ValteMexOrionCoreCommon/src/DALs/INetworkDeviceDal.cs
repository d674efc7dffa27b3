/*
 * Fetches nodes, or int-to-string node maps, restricted by limitation IDs.
 */
using ValteMex.Orion.Core.Common.Models;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface INetworkDeviceDal
{
	List<Node> GetNetObjects(List<int> limitationIDs);

	Dictionary<int, string> GetNodeData(List<int> limitationIDs);
}

/*
 * Read contract for nodes: list all of them, or load one node's details by numeric ID.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.DataAccess
{
	public interface INodesRepository
	{
		IEnumerable<Node> List();
		NodeDetails GetDetails(Int32 nodeId);
	}
}

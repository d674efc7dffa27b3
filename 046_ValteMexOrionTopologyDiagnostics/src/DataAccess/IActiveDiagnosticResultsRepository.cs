/*
 * Read contract for stored active diagnostic results per server: all results, results for one
 * source and destination node pair, or one test's details by class, method, node pair and end
 * date.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.DataAccess
{
	public interface IActiveDiagnosticResultsRepository
	{
		List<ActiveDiagnosticResult> List(string serverName);
		List<ActiveDiagnosticResult> List(string serverName, Int32 sourceNodeId, Int32 destinationNodeId);
		DiagnosticNode GetDetails(string serverName, string className, string methodName, Int32 sourceNodeId, Int32 destinationNodeId, DateTime endDate);
	}
}

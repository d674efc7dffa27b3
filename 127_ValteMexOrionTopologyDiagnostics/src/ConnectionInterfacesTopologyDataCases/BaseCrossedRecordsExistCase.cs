/*
 * Shared base for checks over a set of topology connection rows: subclasses implement Evaluate,
 * and the two helpers sort a row by which of its two interface IDs are set.
 */
using System.Collections.Generic;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Orion.TopologyDiagnostics.SwitchBuilder;

namespace ValteMex.Orion.TopologyDiagnostics.ConnectionInterfacesTopologyDataCases
{
	public abstract class BaseCrossedRecordsExistCase: ICase<IEnumerable<TopologyConnection>>
	{
		public abstract bool Evaluate(IEnumerable<TopologyConnection> input);

		private protected static bool BothInterfacesAssigned(TopologyConnection conn)
		{
			return conn.SourceInterfaceID != null && conn.MappedInterfaceID != null;
		}

		private protected static bool OnlyOneInterfaceAssigned(TopologyConnection conn)
		{
			// True only when exactly one ID is set, so rows with neither ID are excluded.
			return !BothInterfacesAssigned(conn) && (conn.SourceInterfaceID ?? conn.MappedInterfaceID) != null;
		}
	}
}

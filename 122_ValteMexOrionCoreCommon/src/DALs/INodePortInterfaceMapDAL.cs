using ValteMex.Orion.Core.Common.Models;
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface INodePortInterfaceMapDAL
{
	/// <summary>
	/// These members are marked obsolete with error set to true, so any call to them fails to
	/// compile.
	/// </summary>
	[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
	IList<NodePortInterfaceMap> GetAllNodePortInterfaceMaps();

	[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
	IList<NodePortInterfaceMap> GetNodePortInterfaceMapsByEngine(int engineId);

	/// <summary>
	/// Inserts the specified NodePortInterfaceMap into the database
	/// </summary>
	/// <param name="items">Enumeration of NodePortInterfaceMap or derived thereof to be inserted into the database.</param>
	void Insert(IEnumerable<NodePortInterfaceMap> items, int nodeId);
}

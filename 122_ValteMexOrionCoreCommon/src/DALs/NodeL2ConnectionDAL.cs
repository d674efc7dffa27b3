/*
 * Loads NodeL2Connection records from the NodeL2Connections table, either all of them or only
 * those whose node has a given EngineID. Both queries apply the same filters: Status 2 is
 * excluded, MACAddress must be non-null, non-empty and not all zeros, and PortID must be non-null
 * and nonzero.
 */
#region
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models;
#endregion

namespace ValteMex.Orion.Core.Common.DALs
{
    public class NodeL2ConnectionDAL
    {
        private const string NodeL2SqlQuery = @"
SELECT * FROM [dbo].[NodeL2Connections]
WHERE [Status] <> 2 
    AND [MACAddress] IS NOT NULL AND LEN([MACAddress]) > 0 AND [MACAddress] <> '000000000000'
    AND [PortID] IS NOT NULL AND [PortID] <> 0";

        private const string NodeL2SqlQueryByEngineId = @"
SELECT l.* FROM [dbo].[NodeL2Connections] l
JOIN Nodes n WITH (NOLOCK) ON l.NodeID = n.NodeID 
WHERE n.EngineID = @engineId 
    AND l.[Status] <> 2 
    AND l.[MACAddress] IS NOT NULL AND LEN(l.[MACAddress]) > 0 AND l.[MACAddress] <> '000000000000'
    AND l.[PortID] IS NOT NULL AND l.[PortID] <> 0";

        public IList<NodeL2Connection> GetAllNodeL2Connections()
        {
            return EntityHydrator.PopulateCollectionFromSql<NodeL2Connection>(NodeL2SqlQuery);
        }

        public IList<NodeL2Connection> GetNodeL2ConnectionsByEngine(int engineId)
        {
            using (var command = new SqlCommand(NodeL2SqlQueryByEngineId))
            {
                command.Parameters.AddWithValue("engineId", engineId);
                return EntityHydrator.PopulateCollectionFromSqlCommand<NodeL2Connection>(command);
            }
        }
    }
}

/*
 * Reads node ID, SysName and IP address rows from Nodes into NodeTopology objects, either for all
 * nodes or for one engine. It also checks whether any IP address is shared by nodes on different
 * engines. Every query skips nodes whose IP_Address equals DynamicIpHelper.InvalidDynamicIP.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class NodeTopologyDAL
    {
		private const string SelectNodeIpAddresses = @"SELECT DISTINCT NodeID, [SysName], IP_Address FROM [dbo].[Nodes] WITH (NOLOCK) WHERE IP_Address<>@ip";

        private const string SelectNodeIpAddressesByEngine = @"SELECT DISTINCT NodeID, [SysName], IP_Address FROM [dbo].[Nodes] WITH (NOLOCK) WHERE EngineID = @engineId AND IP_Address<>@ip";

		/// <summary>
		/// The self-join counts ordered pairs of distinct nodes on different engines with equal IP
		/// addresses, so each shared address counts at least twice; only whether the count is above
		/// zero is used. Excluding the invalid IP on m also excludes it on n, since their addresses
		/// are equal.
		/// </summary>
		private const string FindDuplicateNodesAcrossEngines = @"SELECT COUNT(n.NodeID) FROM [dbo].[Nodes] n WITH (NOLOCK)
JOIN [dbo].[Nodes] m WITH (NOLOCK) ON n.NodeID <> m.NodeID AND n.EngineID <> m.EngineID AND n.IP_Address = m.IP_Address AND m.IP_Address<>@ip";

        public IList<NodeTopology> GetAllTopologyNodes()
        {
            using (var cmd = new SqlCommand(SelectNodeIpAddresses))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                return cmd.PopulateCollectionFromSqlCommand<NodeTopology>();
            }
        }

		public IList<NodeTopology> GetTopologyNodesByEngine(int engineId)
		{
			using (var cmd = new SqlCommand(SelectNodeIpAddressesByEngine))
			{
				cmd.Parameters.AddWithValue("engineId", engineId);
			    cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

				return cmd.PopulateCollectionFromSqlCommand<NodeTopology>();
			}
		}

		public bool HaveIpAddressesAcrossEngines()
		{
			using (var cmd = new SqlCommand(FindDuplicateNodesAcrossEngines))
			{
				cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

				var duplicateIpCount = (int) SqlHelper.ExecuteScalar(cmd);
				return duplicateIpCount > 0;
			}
		}
	}

}

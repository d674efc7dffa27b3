/*
 * Reads Orion database rows into plain objects for the VMAN diagnostics. One query pairs each
 * Orion server host name with a node whose SysName matches it and with the host of that node's
 * virtual machine. The other query takes a comma-separated list of host ids and returns each
 * host's core count, memory usage and the summed processor count of its VMs. Both methods build a
 * text command through SqlHelper, read the rows in order, map each row to a new object and return
 * the list, which is empty when no rows come back.
 */
namespace ValteMex.Orion.ActiveDiagnostics.VMAN.Service
{
    using System;
    using System.Collections.Generic;

    using ValteMex.Orion.ActiveDiagnostics.Common;

    /// <summary>
    /// VMAN suite data access layer
    /// </summary>
    public class VmanSuiteDal
    {
        /// <summary>
        /// The LEFT JOINs keep every Orion server even when no node or VM matches. ISNULL turns a
        /// missing NodeId or HostId into 0, which callers treat as "not found". DISTINCT drops
        /// repeated rows.
        /// </summary>
        private const string OrionServerAndNodeQuery = @"SELECT distinct Os.HostName,ISNULL(n.NodeId,0) [NodeId], ISNULL(vms.HostId,0) [HostId] FROM ORIONSERVERS Os LEFT JOIN NODES n ON Os.Hostname = n.SysName LEFT JOIN VIM_VirtualMachines vms ON n.NodeId = vms.NodeId";

        private const string VimHostsQuery = "SELECT vh.HostId,vh.HostName,vh.MemUsage,vh.CPUCoreCount, SUM(vvm.ProcessorCount) as TotalVMCPU FROM VIM_Hosts vh LEFT JOIN VIM_VirtualMachines vvm ON vh.HostId = vvm.HostId GROUP BY vh.HostId,vh.HostName,vh.CPUCoreCount,vh.MemUsage HAVING vh.HostID in (select TRIM(value) from string_split(@HostIds,','))";

        /// <summary>
        /// Gets list of VMAN suite nodes.
        /// </summary>
        /// <returns>List of nodes</returns>
        public List<VmanSuiteNode> GetOrionServerAndNodeInformation()
        {
            List<VmanSuiteNode> results = new List<VmanSuiteNode>();
            using (var cmd = ValteMex.Data.SQL.SqlHelper.GetTextCommand(OrionServerAndNodeQuery))
            using (var reader = ValteMex.Data.SQL.SqlHelper.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    VmanSuiteNode node = new VmanSuiteNode();
                    node.NodeName = reader["HostName"].ToString();
                    // ISNULL in the query means NodeId and HostId are never NULL, so
                    // Convert.ToInt32 gets a value for both.
                    node.NodeId = Convert.ToInt32(reader["NodeId"]);
                    node.HostId = Convert.ToInt32(reader["HostId"]);
                    results.Add(node);
                }
            }
            return results;
        }

        /// <summary>
        /// Gets the hosts cpu mem information.
        /// </summary>
        /// <param name="hostIds">The host ids.</param>
        /// <returns>List of hosts</returns>
        public List<VmanSuiteHost> GetHostsCPUMemInformation(string hostIds)
        {
            List<VmanSuiteHost> results = new List<VmanSuiteHost>();
            using (var cmd = ValteMex.Data.SQL.SqlHelper.GetTextCommand(VimHostsQuery))
            {
                // The whole id list is bound as one parameter instead of being spliced into the
                // SQL text.
                cmd.Parameters.AddWithValue("HostIds", hostIds);
                using (var reader = ValteMex.Data.SQL.SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        VmanSuiteHost host = new VmanSuiteHost();
                        host.HostId = Convert.ToInt32(reader["HostId"]);
                        host.HostName = reader["HostName"].ToString();
                        host.CPUCoreCount = Convert.ToInt32(reader["CPUCoreCount"]);
                        host.MemoryUsage = Convert.ToDouble(reader["MemUsage"]);
                        // A host with no VMs gives a NULL sum, which is read as 0.
                        host.CPUUsage = reader["TotalVMCPU"] is DBNull ? 0 : Convert.ToInt32(reader["TotalVMCPU"]);
                        results.Add(host);
                    }
                }
            }

            return results;
        }
    }
}

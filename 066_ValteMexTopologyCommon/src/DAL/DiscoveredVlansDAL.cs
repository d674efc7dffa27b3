/*
 * Reads, bulk-inserts and deletes the discovered VLAN data for one profile. The data sits in two
 * tables: one row per node VLAN and one row per node port-to-VLAN mapping.
 * GetDiscoveredVlansByProfile runs one batch with two SELECTs and folds both result sets into one
 * DiscoveredVLANs object per node. InsertDiscoveredVlans flattens those objects back into two
 * DataTables for bulk copy, and DeleteDiscoveredVlans clears both tables for a profile in one
 * batch. Insert only appends, so rows already stored for a profile stay unless the delete runs
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Data.SQL;
using ValteMex.Topology.Common.Models.Discovery;

namespace ValteMex.Topology.Common.DAL
{
    public class DiscoveredVlansDAL : IDiscoveredVlansDAL
    {
        /// <summary>
        /// Both table names are spliced into SQL text with string.Format and also used as bulk copy
        /// targets; only the profile id travels as a parameter.
        /// </summary>
        private static readonly string VlanTableName = "DiscoveredNodeVlans";
        private static readonly string PortMapTableName = "DiscoveredNodePortMaps";

        /// <summary>
        /// Reads the two result sets in order: the first fills VlanItems, the second PortMapItems.
        /// Rows are grouped by DiscoveredNodeID, so a node that appears only in the port map set
        /// still gets its own entry with an empty VLAN list. For example, VLAN rows (5, 10, 'a')
        /// and (5, 20, NULL) give one entry for node 5 holding items 10/'a' and 20/null.
        /// </summary>
        public List<DiscoveredVLANs> GetDiscoveredVlansByProfile(int profileId)
        {
            // Zero and negative ids are rejected before any query is built.
            if (profileId <= 0)
                throw new Exception(string.Format("invalid profile id {0}", profileId));
            List<DiscoveredVLANs> vlans = new List<DiscoveredVLANs>();
            string sql = string.Format(
@"SELECT [DiscoveredNodeID]
      ,[VlanId]
      ,[VlanName]
  FROM [dbo].[{0}]
WHERE [ProfileID] = @ProfileID;
SELECT [DiscoveredNodeID]
      ,[IfIndex]
      ,[VlanId]
      ,[PortType]
  FROM [dbo].[{1}]
WHERE [ProfileID] = @ProfileID",
                VlanTableName,
                PortMapTableName);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.Add(new SqlParameter("@ProfileID", profileId));
                using (IDataReader r = SqlHelper.ExecuteReader(cmd))
                {
                    while (r.Read())
                    {
                        int nodeId = r.GetInt32(0);
                        // Linear search by node id; the first row seen for a node creates its
                        // entry and later rows append to it.
                        DiscoveredVLANs v = vlans.Find(p => p.ParentNodeId == nodeId);
                        if (v == null)
                        {
                            v = new DiscoveredVLANs() { ParentNodeId = nodeId };
                            vlans.Add(v);
                        }
                        v.VlanItems.Add(new VLANItem { Id = r.GetInt32(1), Name = r.IsDBNull(2) ? null : r.GetString(2) });
                    }
                    if (r.NextResult())
                    {
                        while (r.Read())
                        {
                            int nodeId = r.GetInt32(0);
                            DiscoveredVLANs v = vlans.Find(p => p.ParentNodeId == nodeId);
                            if (v == null)
                            {
                                v = new DiscoveredVLANs() { ParentNodeId = nodeId };
                                vlans.Add(v);
                            }
                            // PortType is read as a single byte and cast straight to the enum,
                            // matching the byte column that InsertDiscoveredVlans writes.
                            v.PortMapItems.Add(new PortMapItem { InterfaceIndex = r.GetInt32(1), VlanId = r.GetInt32(2), PortType = (Models.Enums.VlanPortType)r.GetByte(3) });
                        }
                    }
                }
            }
            return vlans;
        }

        /// <summary>
        /// A null list throws and an empty list returns without touching the database. profileId is
        /// not range-checked here and is stamped on every row. Both bulk copies still run when the
        /// objects carry no items.
        /// </summary>
        public void InsertDiscoveredVlans(List<DiscoveredVLANs> vlans, int profileId)
        {
            if (vlans == null)
                throw new ArgumentNullException("vlans");

            if (vlans.Count == 0)
                return;

            // Column names and types mirror the columns that GetDiscoveredVlansByProfile reads
            // back, with ProfileID added.
            DataTable t = new DataTable();
            t.Columns.Add("ProfileID", typeof(int));
            t.Columns.Add("DiscoveredNodeID", typeof(int));
            t.Columns.Add("VlanId", typeof(int));
            t.Columns.Add("VlanName", typeof(string));
            foreach (DiscoveredVLANs v in vlans)
            {
                foreach (VLANItem x in v.VlanItems)
                {
                    t.Rows.Add(profileId, v.ParentNodeId, x.Id, x.Name);
                }
            }
            SqlHelper.ExecuteBulkCopy(VlanTableName, t);

            t = new DataTable();
            t.Columns.Add("ProfileID", typeof(int));
            t.Columns.Add("DiscoveredNodeID", typeof(int));
            t.Columns.Add("IfIndex", typeof(int));
            t.Columns.Add("VlanId", typeof(int));
            t.Columns.Add("PortType", typeof(byte));
            foreach (DiscoveredVLANs v in vlans)
            {
                foreach (PortMapItem m in v.PortMapItems)
                {
                    t.Rows.Add(profileId, v.ParentNodeId, m.InterfaceIndex, m.VlanId, (byte)m.PortType);
                }
            }
            SqlHelper.ExecuteBulkCopy(PortMapTableName, t);
        }

        public void DeleteDiscoveredVlans(int profileId)
        {
            if (profileId <= 0)
                throw new Exception(string.Format("invalid profile id {0}", profileId));

            // Both DELETEs share the single @ProfileID parameter and run as one command.
            string sqlUpdate = string.Format("DELETE [dbo].[{0}] FROM [dbo].[{0}] WHERE [ProfileID] = @ProfileID; \r\nDELETE [dbo].[{1}] FROM [dbo].[{1}] WHERE [ProfileID] = @ProfileID", VlanTableName, PortMapTableName);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sqlUpdate))
            {
                cmd.Parameters.Add(new SqlParameter("@ProfileID", profileId));
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }
}

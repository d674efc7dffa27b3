/*
 * Maintains the NodeVlansMap table, which links node ids to VLANs, and groups its rows into one
 * VlanEntry per node holding NtmVlanItem objects. StoreVlansData loads the current contents
 * through GetAllVlanEntries and inserts only VLANs not already recorded for that node. The two
 * bulk readers share the same grouping loop over a DbDataReader but differ in the columns they
 * read, in de-duplication and in which rows they select. The remaining methods return distinct
 * node or VLAN ids, or delete rows by node, by VLAN or entirely; every method calls InitValidator
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Extensions;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.NTM.Data.DAL.Topology
{
	public class VlanDAL : DirectDatabaseAccessorBase, IVlanDataAccessor
	{
		public void StoreVlansData(IEnumerable<VlanEntry> vlanEntries)
		{
			InitValidator();
			// The existing rows are loaded once before the loop, so each check compares against
			// what the table held when the call began, not against rows inserted during this call.
			var vlanCol = this.GetAllVlanEntries();			
			foreach (var entry in vlanEntries)
			{
				foreach (var vlan in entry.Vlans)
				{
					// A VLAN is inserted only when no loaded entry for the same node already
					// contains its VlanID.
					if (!vlanCol.Any(v => v.NodeId == entry.NodeId && v.Vlans.Any(x => x.VlanID == vlan.VlanID)))
					{
						// Each missing VLAN is sent as its own INSERT; null name and tag become
						// empty strings, a null VlanIfIndex becomes 0, and the status is stored as
						// the text of its enum value.
						this.sqlHelper.ExecuteNonQuery(null, "INSERT INTO NodeVlansMap (NodeID, VlanId, VlanName, VlanIfIndex, VlanStatus, VlanTag) \r\n                                          VALUES (@nodeId, @vlanId, @vlanName, @vlanIfIndex, @vlanStatus, @vlanTag)", new DbParameter[]
						{
							this.provider.ProvideDbParameter("@nodeId", DbType.Int32, entry.NodeId),
							this.provider.ProvideDbParameter("@vlanId", DbType.Int32, vlan.VlanID),
							this.provider.ProvideDbParameter("@vlanName", DbType.String, 50, vlan.VlanName ?? string.Empty),
							this.provider.ProvideDbParameter("@vlanIfIndex", DbType.Int32, vlan.VlanIfIndex ?? 0),
							this.provider.ProvideDbParameter("@vlanStatus", DbType.String, 50, vlan.VlanStatus.ToString()),
							this.provider.ProvideDbParameter("@vlanTag", DbType.String, 50, vlan.VlanTag ?? string.Empty)
						});
					}
				}
			}
		}

		public List<VlanEntry> GetAllVlanEntries()
		{
			InitValidator();
			List<VlanEntry> allEntries = new List<VlanEntry>();
			try
			{
				// The query uses SELECT *, so values are read by position 1 to 6 with position 0
				// skipped; a change in the table's column order would shift these fields.
				return base.sqlHelper.ExecuteReader<List<VlanEntry>>(null, "SELECT * FROM NodeVlansMap", delegate (DbDataReader reader)
				{
					while (reader.Read())
					{
						int nodeId = reader.GetFieldIfExists<int>(1);
						int vlanId = reader.GetFieldIfExists<int>(2);
						string vlanName = reader.GetFieldIfExists<string>(3);
						int vlanIfIndex = reader.GetFieldIfExists<int>(4);
						string vlanStatus = reader.GetFieldIfExists<string>(5);
						string vlanTag = reader.GetFieldIfExists<string>(6);
						// When the stored text does not parse, ns holds the default VlanStatus
						// value.
						Enum.TryParse(vlanStatus, out VlanStatus ns);
						// Rows are grouped by node: the first row for a node creates its
						// VlanEntry, and later rows find it with First, which cannot fail because
						// of the add just before.
						if (!allEntries.Any((VlanEntry v) => v.NodeId == nodeId))
						{
							allEntries.Add(new VlanEntry(nodeId, new List<NtmVlanItem>()));
						}
						VlanEntry ntmEntry = allEntries.First<VlanEntry>((VlanEntry v) => v.NodeId == nodeId);
						// A VlanID already present for the node is skipped, so duplicate rows
						// yield one item.
						if (!ntmEntry.Vlans.Any((VlanItem x) => x.VlanID == vlanId))
						{
							NtmVlanItem item = new NtmVlanItem
							{
								VlanID = vlanId,
								VlanName = vlanName,
								VlanIfIndex = new int?(vlanIfIndex),
								VlanStatus = ns,
								VlanTag = vlanTag,
								NodeId = nodeId
							};
							ntmEntry.Vlans.Add(item);
						}
					}
					return allEntries;
				}, Array.Empty<DbParameter>());
			}
			catch (Exception ex)
			{
				// Any exception is written to the console and the entries gathered up to that
				// point are returned, so a failed read can yield a partial or empty list.
				Console.WriteLine(ex.Message);
			}
			return allEntries;
		}

		public List<VlanEntry> FetchAllByNodeIds(int[] ids)
		{
			InitValidator();
			if (ids == null || ids.Length == 0)
			{
				return new List<VlanEntry>();
			}
			string parametrizedString = ids.Aggregate(string.Empty, (string current, int id) => current + string.Format(", {0}", id));
			List<VlanEntry> allEntries = new List<VlanEntry>();
			// The columns are named here, so positions 0 to 5 match the select list; the id list
			// is built as in the other readers, e.g. {2, 5} gives "2, 5".
			string sqlSelectCommand = string.Format("SELECT NodeId, VlanId, VlanName, VlanIfIndex, VlanStatus, VlanTag FROM NodeVlansMap WHERE NodeID in ({0})", parametrizedString.Remove(0, 2));
			try
			{
				return base.sqlHelper.ExecuteReader<List<VlanEntry>>(null, sqlSelectCommand, delegate (DbDataReader reader)
				{
					while (reader.Read())
					{
						int nodeId = reader.GetFieldIfExists<int>(0);
						int vlanId = reader.GetFieldIfExists<int>(1);
						string vlanName = reader.GetFieldIfExists<string>(2);
						int vlanIfIndex = reader.GetFieldIfExists<int>(3);
						string vlanStatus = reader.GetFieldIfExists<string>(4);
						string vlanTag = reader.GetFieldIfExists<string>(5);
						Enum.TryParse(vlanStatus, out VlanStatus ns);
						if (!allEntries.Any((VlanEntry v) => v.NodeId == nodeId))
						{
							allEntries.Add(new VlanEntry(nodeId, new List<NtmVlanItem>()));
						}
						VlanEntry ntmEntry = allEntries.FirstOrDefault<VlanEntry>((VlanEntry v) => v.NodeId == nodeId);
						if (ntmEntry != null)
						{
							// Unlike GetAllVlanEntries, this loop adds an item for every row, so
							// repeated rows for one node and VLAN produce repeated items.
							NtmVlanItem item = new NtmVlanItem
							{
								VlanID = vlanId,
								VlanName = vlanName,
								VlanIfIndex = new int?(vlanIfIndex),
								VlanStatus = ns,
								VlanTag = vlanTag,
								NodeId = nodeId
							};
							ntmEntry.Vlans.Add(item);
						}
					}
					return allEntries;
				}, Array.Empty<DbParameter>());
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
			return allEntries;
		}

		public List<int> GetVlanIdsForNode(int nodeId)
		{
			InitValidator();
			// Ids are kept in the order first read, and List.Contains drops repeats, so each VLAN
			// id appears once.
			return base.sqlHelper.ExecuteReader<List<int>>(null, "SELECT VlanId FROM NodeVlansMap WHERE NodeID = @id", delegate (DbDataReader reader)
			{
				List<int> vlanIds = new List<int>();
				while (reader.Read())
				{
					int vlanId = reader.GetInt32(0);
					if (!vlanIds.Contains(vlanId))
					{
						vlanIds.Add(vlanId);
					}
				}
				return vlanIds;
			}, new DbParameter[]
			{
				this.provider.ProvideDbParameter("@id", DbType.Int32, nodeId)
			});
		}

		public List<int> GetNodesByVlanId(int vlanId)
		{
			InitValidator();
			// The same de-duplication as GetVlanIdsForNode, applied to the node ids that carry the
			// given VLAN.
			return base.sqlHelper.ExecuteReader<List<int>>(null, "SELECT NodeId FROM NodeVlansMap WHERE VlanId = @id", delegate (DbDataReader reader)
			{
				List<int> nodeIds = new List<int>();
				while (reader.Read())
				{
					int nodeId = reader.GetInt32(0);
					if (!nodeIds.Contains(nodeId))
					{
						nodeIds.Add(nodeId);
					}
				}
				return nodeIds;
			}, new DbParameter[]
			{
				this.provider.ProvideDbParameter("@id", DbType.Int32, vlanId)
			});
		}

		public void RemoveAllVlanData()
		{
			InitValidator();
			this.sqlHelper.ExecuteNonQuery("DELETE FROM NodeVlansMap");
		}

		public void RemoveVlanDataByNode(int nodeId)
		{
			InitValidator();
			this.sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodeVlansMap WHERE NodeID = @id", new DbParameter[]
			{
				this.provider.ProvideDbParameter("@id", DbType.Int32, nodeId)
			});
		}

		public void RemoveDatabyVlan(int vlanId)
		{
			InitValidator();
			// Removes the VLAN's rows for all nodes at once.
			this.sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodeVlansMap WHERE VlanId = @id", new DbParameter[]
			{
				this.provider.ProvideDbParameter("@id", DbType.Int32, vlanId)
			});
		}
	}
}

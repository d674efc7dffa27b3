/*
 * Reads, inserts and deletes CDP neighbour rows in the NodeCiscoCdpEntries table, turning each row
 * into a CdpEntry. Every public method first calls InitValidator and then runs its SQL through the
 * inherited sqlHelper, with parameters built by provider. GetAllNodeCdpEntries returns only rows
 * with a usable interface index, device id and device port, while FetchAllByNodeIds returns every
 * row for the given nodes with no such filter. StoreConnections inserts a batch using one shared
 * parameter set, and Clear and DeleteByNodeId remove all rows or one node's rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology
{
	public class NodeCiscoCdpEntriesDAL : DirectDatabaseAccessorBase, ICdpDataAccessor
	{
		public List<CdpEntry> GetAllNodeCdpEntries()
		{
			base.InitValidator();
			// The WHERE clause drops rows whose IfIndex is null or 0 and rows whose DeviceId or
			// DevicePort is null or empty, so only entries that name a neighbour device and port
			// reach the caller.
			DataTable dataTable = base.sqlHelper.ExecuteDataTable("\r\nSELECT * FROM [NodeCiscoCdpEntries]\r\nWHERE [IfIndex] IS NOT NULL AND [IfIndex] <> 0\r\n    AND [DeviceId] IS NOT NULL AND length([DeviceId]) > 0\r\n    AND [DevicePort] IS NOT NULL AND length([DevicePort]) > 0");
			return (from t in dataTable.AsEnumerable()
					select new CdpEntry(t.Field<int>("NodeID"), t.Field<int>("IfIndex"), t.Field<int>("CacheAddressType"), t.Field<string>("IpAddress"), t.Field<string>("DeviceId"), t.Field<string>("DevicePort"), t.Field<string>("CacheVersion"))).ToList<CdpEntry>();
		}

		public void StoreConnections(List<CdpEntry> items)
		{
			base.InitValidator();
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			// An empty list returns before any parameter is built, so no insert command is sent.
			if (items.Count == 0)
			{
				return;
			}
			// These seven parameters are created once and shared by every row; the four string
			// ones are created without a value and with a size of 255.
			DbParameter nodeIdParam = this.provider.ProvideDbParameter("NodeId", DbType.Int32);
			DbParameter ifIndexParam = this.provider.ProvideDbParameter("IfIndex", DbType.Int32);
			DbParameter cacheAddressTypeParam = this.provider.ProvideDbParameter("CacheAddressType", DbType.Int32);
			DbParameter ipAddressParam = this.provider.ProvideNoValueDbParameter("IpAddress", DbType.String, 255);
			DbParameter deviceIdParam = this.provider.ProvideNoValueDbParameter("DeviceId", DbType.String, 255);
			DbParameter devicePortParam = this.provider.ProvideNoValueDbParameter("DevicePort", DbType.String, 255);
			DbParameter cacheVersionParam = this.provider.ProvideNoValueDbParameter("CacheVersion", DbType.String, 255);
			// Each ArrayList holds one row's values in the same order as the parameter list passed
			// below; the string fields pass through GetValueOrDBNull while the three integers are
			// added directly.
			List<ArrayList> rowParameters = items.Select(delegate (CdpEntry cdpEntry)
			{
				ArrayList array = new ArrayList();
				array.Add(cdpEntry.NodeId);
				array.Add(cdpEntry.IfIndex);
				array.Add(cdpEntry.CacheAddressType);
				array.Add(DirectDatabaseAccessorBase.GetValueOrDBNull<string>(cdpEntry.IpAddress));
				array.Add(DirectDatabaseAccessorBase.GetValueOrDBNull<string>(cdpEntry.DeviceId));
				array.Add(DirectDatabaseAccessorBase.GetValueOrDBNull<string>(cdpEntry.DevicePort));
				array.Add(DirectDatabaseAccessorBase.GetValueOrDBNull<string>(cdpEntry.CacheVersion));
				return array;
			}).ToList<ArrayList>();
			base.sqlHelper.ExecuteNonQuery(null, "INSERT INTO [NodeCiscoCdpEntries]\r\n            (NodeID, IfIndex , CacheAddressType, IpAddress , DeviceId, DevicePort, CacheVersion)\r\n            VALUES\r\n            (@NodeId,@IfIndex,@CacheAddressType,@IpAddress,@DeviceId,@DevicePort,@CacheVersion)", new List<DbParameter>
			{
				nodeIdParam,
				ifIndexParam,
				cacheAddressTypeParam,
				ipAddressParam,
				deviceIdParam,
				devicePortParam,
				cacheVersionParam
			}, rowParameters);
		}

		public List<CdpEntry> FetchAllByNodeIds(int[] ids)
		{
			base.InitValidator();
			List<CdpEntry> allItems = new List<CdpEntry>();
			if (ids == null || ids.Length == 0)
			{
				return allItems;
			}
			// For ids {3, 7} this builds ", 3, 7", and Remove(0, 2) strips the leading comma and
			// space to give "3, 7"; the empty-array check above is needed because Remove would
			// throw on an empty string.
			string parametrizedString = ids.Aggregate(string.Empty, (string current, int id) => current + string.Format(", {0}", id));
			string sqlSelectCommand = string.Format("SELECT * FROM [NodeCiscoCdpEntries] WHERE NodeId in ({0})", parametrizedString.Remove(0, 2));
			DataTable dataTable = base.sqlHelper.ExecuteDataTable(sqlSelectCommand);
			// Unlike GetAllNodeCdpEntries, no filter is applied here, and the integer columns are
			// unboxed with casts, which throw if a column holds DBNull.
			allItems.AddRange(from row in dataTable.Rows.Cast<DataRow>()
							  select new CdpEntry((int)row["NodeId"], (int)row["IfIndex"], (int)row["CacheAddressType"], row.Field<string>("IpAddress"), row.Field<string>("DeviceID"), row.Field<string>("DevicePort"), row.Field<string>("CacheVersion")));
			return allItems;
		}

		public void Clear()
		{
			base.InitValidator();
			base.sqlHelper.ExecuteNonQuery("DELETE FROM [NodeCiscoCdpEntries]");
		}

		public void DeleteByNodeId(int nodeId)
		{
			base.InitValidator();
			// The node id is bound as a parameter rather than formatted into the command text.
			this.sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodeCiscoCdpEntries WHERE NodeId = @nodeId", new DbParameter[]
			{
				this.provider.ProvideDbParameter("@nodeId", DbType.Int32, nodeId)
			});
		}
	}
}

/*
 * Stores and reads layer-2 connection rows (node, port, status, MAC address, optional VLAN) in the
 * NodeL2Connections table as Layer2Entry objects. Each method calls InitValidator before using
 * sqlHelper and provider from the base class. GetAllNodeL2Connections filters rows by status and
 * MAC address, FetchAllByNodeIds returns every row for a set of nodes, StoreConnections
 * batch-inserts with shared parameters, and DeleteByNodeId and Clear delete rows.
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
	public class NodeL2ConnectionDAL : DirectDatabaseAccessorBase, IBridgeDataAccessor
	{
		public List<Layer2Entry> GetAllNodeL2Connections()
		{
			base.InitValidator();
			// Rows with Status 2, a null or empty MACAddress, or the literal twelve-zero MAC
			// string are left out.
			DataTable dataTable = base.sqlHelper.ExecuteDataTable("\r\nSELECT *\r\nFROM [NodeL2Connections]\r\nWHERE [Status] <> 2 AND [MACAddress] IS NOT NULL\r\nAND length([MACAddress]) > 0\r\nAND [MACAddress] <> '000000000000'");
			// VlanId is read as int?, so a NULL column becomes a null VlanId instead of throwing.
			return (from t in dataTable.AsEnumerable()
					select new Layer2Entry(t.Field<int>("NodeID"), t.Field<int>("PortID"), t.Field<int>("Status"), t.Field<string>("MACAddress"), t.Field<int?>("VlanId"))).ToList<Layer2Entry>();
		}

		public void StoreConnections(List<Layer2Entry> items)
		{
			base.InitValidator();
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			// An empty list returns early without building parameters or sending an insert.
			if (items.Count == 0)
			{
				return;
			}
			DbParameter nodeIdParam = this.provider.ProvideDbParameter("NodeId", DbType.Int32);
			DbParameter portIdParam = this.provider.ProvideDbParameter("PortId", DbType.Int32);
			DbParameter vlanIdParam = this.provider.ProvideDbParameter("VlanId", DbType.Int32);
			DbParameter macAddressParam = this.provider.ProvideNoValueDbParameter("MacAddress", DbType.String, 255);
			DbParameter statusParam = this.provider.ProvideDbParameter("Status", DbType.Int32);
			List<ArrayList> rowParameters = items.Select(delegate (Layer2Entry layer2Entry)
			{
				// Values follow the order of the parameter list below (NodeId, PortId, VlanId,
				// MacAddress, Status), not the column order written in the INSERT text.
				ArrayList array = new ArrayList
				{
					layer2Entry.NodeId,
					layer2Entry.Port
				};
				int? vlanId = layer2Entry.VlanId;
				// A missing VlanId is stored as DBNull.Value; a present one is added as its int
				// value.
				array.Add((vlanId != null) ? vlanId.GetValueOrDefault() : DBNull.Value);
				array.Add(layer2Entry.MacAddress);
				array.Add(layer2Entry.Status);
				return array;
			}).ToList<ArrayList>();
			base.sqlHelper.ExecuteNonQuery(null, "INSERT INTO [NodeL2Connections]\r\n            (NodeID, PortID , MACAddress, Status , VlanId )\r\n            VALUES\r\n            (@NodeId,@PortId,@MacAddress,@Status,@VlanId)", new List<DbParameter>
			{
				nodeIdParam,
				portIdParam,
				vlanIdParam,
				macAddressParam,
				statusParam
			}, rowParameters);
		}

		public List<Layer2Entry> FetchAllByNodeIds(int[] ids)
		{
			base.InitValidator();
			if (ids == null || ids.Length == 0)
			{
				return new List<Layer2Entry>();
			}
			// For ids {4, 9} the fold gives ", 4, 9" and Remove(0, 2) leaves "4, 9"; the empty
			// check above keeps Remove from running on an empty string.
			string parametrizedString = ids.Aggregate(string.Empty, (string current, int id) => current + string.Format(", {0}", id));
			string sqlSelectCommand = string.Format("SELECT * FROM [NodeL2Connections] WHERE NodeId in ({0})", parametrizedString.Remove(0, 2));
			return (from t in base.sqlHelper.ExecuteDataTable(sqlSelectCommand).AsEnumerable()
					select new Layer2Entry(t.Field<int>("NodeId"), t.Field<int>("PortId"), t.Field<int>("Status"), t.Field<string>("MacAddress"), t.Field<int?>("VlanId"))).ToList<Layer2Entry>();
		}

		public void DeleteByNodeId(int nodeId)
		{
			base.InitValidator();
			this.sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodeL2Connections WHERE NodeId = @nodeId", new DbParameter[]
			{
				this.provider.ProvideDbParameter("@nodeId", DbType.Int32, nodeId)
			});
		}

		public void Clear()
		{
			base.InitValidator();
			base.sqlHelper.ExecuteNonQuery("DELETE FROM [NodeL2Connections]");
		}
	}
}

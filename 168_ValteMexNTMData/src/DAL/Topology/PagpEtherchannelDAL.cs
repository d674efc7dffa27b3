/*
 * Stores and reads PAgP data in two tables: per-port protocol settings with partner details in
 * PagpProtocolConfigTable, and port-to-group membership in PagpEtherChannelTable. Each store
 * method checks its list, creates typed parameters with no values, and passes them, with one
 * positional value list per entry, to a single sqlHelper call. Each get method reads a whole table
 * back into entry objects. Clear empties both tables and is the only method here that deletes
 * rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology.Etherchannel;

namespace ValteMex.NTM.Data.DAL.Topology
{
    public class PagpEtherchannelDAL : DirectDatabaseAccessorBase, IPagpDataAccessor
    {
        public void StoreConfigs(List<PagpProtocolConfigEntry> configs)
        {
            InitValidator();

            // A null list throws while an empty one is a no-op, so callers can pass an empty
            // result without a guard.
            if (configs == null)
            {
                throw new ArgumentNullException(nameof(configs));
            }

            if (configs.Count == 0)
            {
                return;
            }

            var nodeIdParameter = provider.ProvideDbParameter("NodeId", DbType.Int32);
            var ifIndexParameter = provider.ProvideDbParameter("IfIndex", DbType.Int32);
            var operationModeParameter = provider.ProvideDbParameter("OperationMode", DbType.Int32);
            var portStateParameter = provider.ProvideDbParameter("PortState", DbType.Int32);
            // Text columns are declared with a size of 255 through ProvideNoValueDbParameter; the
            // integer ones use ProvideDbParameter without a value.
            var partnerDeviceIdParameter = provider.ProvideNoValueDbParameter("PartnerDeviceId", DbType.String, 255);
            var partnerIfIndexParameter = provider.ProvideDbParameter("PartnerIfIndex", DbType.Int32);
            var partnerGroupIfIndexParameter = provider.ProvideDbParameter("PartnerGroupIfIndex", DbType.Int32);
            var partnerDeviceNameParameter = provider.ProvideNoValueDbParameter("PartnerDeviceName", DbType.String, 255);
            var partnerPortNameParameter = provider.ProvideNoValueDbParameter("PartnerPortName", DbType.String, 255);

            // Values line up by position with the parameter list passed below. Adding a column
            // means changing the column list, the parameter list and this list, all in the same
            // order.
            var multiQueryArgs = configs.Select(entry => new ArrayList
            {
                entry.NodeId,
                entry.IfIndex,
                entry.OperationMode,
                entry.PortState,
                entry.PartnerDeviceId,
                entry.PartnerIfIndex,
                entry.PartnerGroupIfIndex,
                entry.PartnerDeviceName,
                entry.PartnerPortName
            }).ToList();


            sqlHelper.ExecuteNonQuery(null,
                @"INSERT INTO [PagpProtocolConfigTable]
            (NodeId, IfIndex,OperationMode,PortState,PartnerDeviceId,PartnerIfIndex,PartnerGroupIfIndex,PartnerDeviceName,PartnerPortName)
            VALUES
            (@NodeId,@IfIndex,@OperationMode,@PortState,@PartnerDeviceId,@PartnerIfIndex,@PartnerGroupIfIndex,@PartnerDeviceName,@PartnerPortName)",
                new List<DbParameter>
                {
                    nodeIdParameter,
                    ifIndexParameter,
                    operationModeParameter,
                    portStateParameter,
                    partnerDeviceIdParameter,
                    partnerIfIndexParameter,
                    partnerGroupIfIndexParameter,
                    partnerDeviceNameParameter,
                    partnerPortNameParameter
                }, multiQueryArgs);
        }

        public List<PagpProtocolConfigEntry> GetAllConfigs()
        {
            InitValidator();

            // Field<int> throws when an integer column holds DBNull, while Field<string> returns
            // null. Reading therefore succeeds with empty partner text columns but fails on a null
            // integer column.
            var configs = sqlHelper.ExecuteDataTable("SELECT * FROM [PagpProtocolConfigTable]")
                .AsEnumerable()
                .Select(t => new PagpProtocolConfigEntry(
                    t.Field<int>("NodeId"),
                    t.Field<int>("IfIndex"),
                    t.Field<int>("OperationMode"),
                    t.Field<int>("PortState"),
                    t.Field<string>("PartnerDeviceId"),
                    t.Field<int>("PartnerIfIndex"),
                    t.Field<int>("PartnerGroupIfIndex"),
                    t.Field<string>("PartnerDeviceName"),
                    t.Field<string>("PartnerPortName")))
                .ToList();

            return configs;
        }

        public void StoreChannels(List<PagpEtherChannelEntry> channels)
        {
            InitValidator();

            // Same guard as StoreConfigs: null throws, empty returns without a database call.
            if (channels == null)
            {
                throw new ArgumentNullException(nameof(channels));
            }

            if (channels.Count == 0)
            {
                return;
            }

            var nodeIdParameter = provider.ProvideDbParameter("NodeId", DbType.Int32);
            var ifIndexParameter = provider.ProvideDbParameter("IfIndex", DbType.Int32);
            var groupIfIndexParameter = provider.ProvideDbParameter("GroupIfIndex", DbType.Int32);
            var ethcOperationModeParameter = provider.ProvideDbParameter("EthcOperationMode", DbType.Int32);

            // The four values follow the order of the four parameters in the list below.
            var multiQueryArgs = channels.Select(entry => new ArrayList
            {
                entry.NodeId,
                entry.IfIndex,
                entry.GroupIfIndex,
	            entry.EthcOperationMode
            }).ToList();

            sqlHelper.ExecuteNonQuery(null,
                @"INSERT INTO [PagpEtherChannelTable]
            (NodeID, IfIndex , GroupIfIndex, EthcOperationMode)
            VALUES
            (@NodeId,@IfIndex,@GroupIfIndex,@EthcOperationMode)",
                new List<DbParameter>
                {
                    nodeIdParameter,
                    ifIndexParameter,
                    groupIfIndexParameter,
                    ethcOperationModeParameter
                }, multiQueryArgs);
        }

        public List<PagpEtherChannelEntry> GetAllChannels()
        {
            InitValidator();

            // Rows become entries in the order the query returns them, and an empty table gives an
            // empty list.
            var configs = sqlHelper.ExecuteDataTable("SELECT * FROM [PagpEtherChannelTable]")
                .AsEnumerable()
                .Select(t => new PagpEtherChannelEntry(
                    t.Field<int>("NodeID"),
	                t.Field<int>("IfIndex"),
	                t.Field<int>("GroupIfIndex"),
                    t.Field<int>("EthcOperationMode")))
                .ToList();

            return configs;
        }

        public void Clear()
        {
            InitValidator();

            // The two tables are emptied by separate statements; if the second fails, the channel
            // rows are already gone.
            sqlHelper.ExecuteNonQuery(@"DELETE FROM [PagpEtherChannelTable]");
            sqlHelper.ExecuteNonQuery(@"DELETE FROM [PagpProtocolConfigTable]");
        }
    }
}

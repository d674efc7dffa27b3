/*
 * Stores and reads LACP link-aggregation records in two tables: Dot3adAggTable for aggregators and
 * Dot3adAggPortTable for their member ports. It uses the inherited sqlHelper and provider. Each
 * store method builds one set of value-less parameters and a list of value rows, then passes both
 * with a single INSERT statement to sqlHelper. The read methods map every returned row to an entry
 * object by column name, and Clear empties both tables. Every method calls InitValidator before
 * touching the database.
 */
namespace ValteMex.NTM.Data.DAL.Topology
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using ValteMex.NTM.Data.DAL.Topology.Contracts;
    using NTM.Data.Models.Topology.Etherchannel;

    public class LacpEtherchannelDAL : DirectDatabaseAccessorBase, ILacpDataAccessor
    {
        /// <summary>
        /// A null list throws ArgumentNullException and an empty list returns without any database
        /// call. Otherwise all entries go to the database in one ExecuteNonQuery call.
        /// </summary>
        public void StoreAggregations(List<Dot3adAggTableEntry> aggregations)
        {
            InitValidator();
            if (aggregations == null)
            {
                throw new ArgumentNullException(nameof(aggregations));
            }
            if (aggregations.Count == 0)
            {
                return;
            }
            // These parameters are created without values, since the per-row values come from
            // addEntries. Their names must match the @ placeholders in the INSERT text, and the
            // two string parameters are declared with size 255.
            var newEntryId = provider.ProvideDbParameter("NodeId", DbType.Int32);
            var newEntryIfIndex = provider.ProvideDbParameter("IfIndex", DbType.Int32);
            var newActorKey = provider.ProvideDbParameter("ActorAdminKey", DbType.Int32);
            var newMacAddress = provider.ProvideNoValueDbParameter("MacAddress", DbType.String, 255);
            var newPartnerAddress = provider.ProvideNoValueDbParameter("PartnerSystemID", DbType.String, 255);

            // Each ArrayList is one row whose values follow the order of the parameter list passed
            // below (NodeId, IfIndex, ActorAdminKey, MacAddress, PartnerSystemID). Reordering one
            // list without the other would put values into the wrong columns.
            var addEntries = aggregations.Select(entry => new ArrayList {
                entry.NodeId,
                entry.IfIndex,
                entry.ActorAdminKey,
                entry.MacAddress,
                entry.PartnerSystemID
            }).ToList();

            sqlHelper.ExecuteNonQuery(null, @"INSERT INTO [Dot3adAggTable]
            (NodeID, IfIndex , ActorAdminKey, MacAddress , PartnerSystemID)
            VALUES
            (@NodeId,@IfIndex,@ActorAdminKey,@MacAddress,@PartnerSystemID)", new List<DbParameter> { newEntryId, newEntryIfIndex, newActorKey, newMacAddress, newPartnerAddress }, addEntries);
        }

        /// <summary>
        /// Follows the same flow as StoreAggregations, but for member ports: a null list throws, an
        /// empty list returns, and otherwise one INSERT receives all rows.
        /// </summary>
        public void StoreAggregationPorts(List<Dot3adAggPortTableEntry> portsInfo)
        {
            InitValidator();
            if (portsInfo == null)
            {
                throw new ArgumentNullException(nameof(portsInfo));
            }
            if (portsInfo.Count == 0)
            {
                return;
            }
            var newEntryId = provider.ProvideDbParameter("NodeId", DbType.Int32);
            var newEntryIfIndex = provider.ProvideDbParameter("IfIndex", DbType.Int32);
            var newActorKey = provider.ProvideDbParameter("ActorAdminKey", DbType.Int32);
            var newAggregateOrIndividual = provider.ProvideDbParameter("AggregateOrIndividual", DbType.Boolean);
            var newSelectedAggID = provider.ProvideDbParameter("SelectedAggID", DbType.Int32);
            var newPortStatus = provider.ProvideDbParameter("PortStatus", DbType.Boolean);
            var newPartnerPortStatus = provider.ProvideDbParameter("PartnerPortStatus", DbType.Boolean);

            // Each row holds seven values in the order of the seven parameters below.
            // AggregateOrIndividual, PortStatus and PartnerPortStatus go to Boolean parameters.
            var addEntries = portsInfo.Select(entry => new ArrayList {
                entry.NodeId,
                entry.IfIndex,
                entry.ActorAdminKey,
                entry.AggregateOrIndividual,
                entry.SelectedAggID,
                entry.PortStatus,
                entry.PartnerPortStatus
            }).ToList();

            sqlHelper.ExecuteNonQuery(null, @"INSERT INTO [Dot3adAggPortTable]
            (NodeID, IfIndex , ActorAdminKey, AggregateOrIndividual, SelectedAggID, PortStatus, PartnerPortStatus)
            VALUES
            (@NodeId,@IfIndex,@ActorAdminKey,@AggregateOrIndividual,@SelectedAggID, @PortStatus, @PartnerPortStatus)", 
            new List<DbParameter> { newEntryId, newEntryIfIndex, newActorKey, newAggregateOrIndividual, newSelectedAggID, newPortStatus, newPartnerPortStatus }, 
            addEntries);
        }

        /// <summary>
        /// Reads the whole Dot3adAggTable with no filter. Field&lt;int&gt; throws if a row holds
        /// NULL in NodeID, IfIndex or ActorAdminKey, while MacAddress and PartnerSystemID may come
        /// back as null strings.
        /// </summary>
        public List<Dot3adAggTableEntry> GetAllDot3AdAggTableEntries()
        {
            InitValidator();
            var entries = sqlHelper.ExecuteDataTable(@"SELECT * FROM [Dot3adAggTable]")
                    .AsEnumerable()
                    .Select(t => new Dot3adAggTableEntry(t.Field<int>("NodeID"),
                                         t.Field<int>("IfIndex"),
                                         t.Field<int>("ActorAdminKey"),
                                         t.Field<string>("MacAddress"),
                                         t.Field<string>("PartnerSystemID")))
                    .ToList();
            return entries;
        }

        /// <summary>
        /// With the default nodeId of 0, every port row is returned and selectedAggID is ignored.
        /// Any other nodeId returns only rows matching both values; for example, nodeId 5 with the
        /// default selectedAggID of 0 returns the rows of node 5 whose SelectedAggID is 0.
        /// </summary>
        public List<Dot3adAggPortTableEntry> GetAllDot3AdAggPortTableEntries(int nodeId = 0, int selectedAggID = 0)
        {
            InitValidator();
            var query = nodeId == 0 ? @"SELECT * FROM [Dot3adAggPortTable]" :
                String.Format("SELECT * FROM [Dot3adAggPortTable] WHERE NodeId = {0} and SelectedAggID = {1}", nodeId, selectedAggID);
            var entries = sqlHelper.ExecuteDataTable(query)
                    .AsEnumerable()
                    .Select(t => new Dot3adAggPortTableEntry(t.Field<int>("NodeID"),
                                         t.Field<int>("IfIndex"),
                                         t.Field<int>("ActorAdminKey"),
                                         t.Field<bool>("AggregateOrIndividual"),
                                         t.Field<int>("SelectedAggID"),
                                         t.Field<bool>("PortStatus"),
                                         t.Field<bool>("PartnerPortStatus")))
                    .ToList();
            return entries;
        }

        /// <summary>
        /// Clears the stored etherchannel entries
        /// </summary>
        public void Clear()
        {
            InitValidator();
            // The aggregation rows are deleted before the port rows, in two separate calls.
            this.sqlHelper.ExecuteNonQuery(@"DELETE FROM [Dot3adAggTable]");
            this.sqlHelper.ExecuteNonQuery(@"DELETE FROM [Dot3adAggPortTable]");
        }
    }
}

/*
 * Stores, reads and deletes rows of the DiscoveredInterfaces table through the inherited sqlHelper
 * and provider, mapping each row to a StoredDiscoveredInterface. StoreDiscoveredInterfaces is the
 * write path: it can split incoming items into new and existing rows with GetSqlSubsets, which
 * loads the whole table through GetAllInterfaces, and then runs an INSERT batch followed by an
 * UPDATE batch through ExecuteNonQueryForCollection. Both batches share one list of 17 parameters,
 * and each item's values must follow that same order. The readers take columns by ordinal 0 to 16
 * and give text, speed and merged-status columns a fallback value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Discovery
{
    /// <summary>
    /// Holds no state of its own. Most public methods call InitValidator before they use sqlHelper
    /// and provider, and the write and read methods agree on one fixed column order.
    /// </summary>
    public class DiscoveredInterfacesDAL : DirectDatabaseAccessorBase, IDiscoveredInterfacesDataAccessor
    {
        /// <summary>
        /// Removes every row in the table with no filter. The call takes no parameters.
        /// </summary>
        public void DeleteDiscoveredInterfaces()
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery("DELETE FROM [DiscoveredInterfaces]");
        }

        /// <summary>
        /// Removes only the rows of one discovered node. A node with no stored interfaces leaves
        /// the table unchanged.
        /// </summary>
        public void DeleteDiscoveredInterfaceByNodeId(int nodeId)
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery(
                null,
                "DELETE FROM [DiscoveredInterfaces] WHERE DiscoveredNodeId = @nodeId",
                new[]
                {
                    provider.ProvideDbParameter("nodeId", System.Data.DbType.Int32, nodeId),
                });
        }

        /// <summary>
        /// Writes one discovered interface per item. A row is identified by DiscoveredNodeId,
        /// InterfaceIndex and InterfaceSubType together. When checkExisting is true, items whose
        /// key is already stored are updated and the rest are inserted. When it is false, every
        /// item goes to the INSERT batch with no lookup and no removal of duplicates.
        /// </summary>
        public void StoreDiscoveredInterfaces(List<StoredDiscoveredInterface> discoveredInterfaces, bool checkExisting = true)
        {
            InitValidator();
            // A null list throws ArgumentException after InitValidator has run, so nothing reaches
            // the database.
            if (discoveredInterfaces == null)
            {
                throw new ArgumentException("interfaces");
            }

            // An empty list returns before the parameter objects are built and before any SQL
            // runs, including the table read that GetSqlSubsets would do.
            if (discoveredInterfaces.Count==0)
            {
                return;
            }
            List<StoredDiscoveredInterface> toInsert, toUpdate;
            // This branch reads the full table once, so the split reflects the rows stored at that
            // moment.
            if (checkExisting)
            {
                GetSqlSubsets(discoveredInterfaces, out toInsert, out toUpdate);
            }
            else
            {
                // The caller's own list is used as the insert set, so any item with a key that is
                // already stored, or repeated in the list, is inserted again as given.
                toInsert = discoveredInterfaces;
                toUpdate = new List<StoredDiscoveredInterface>();
            }

            // The parameters are created once with no values and reused for every row of both
            // batches. The values come from the per-item lists that ExecuteNonQueryForCollection
            // builds.
            DbParameter parameterDiscoveredNodeID = provider.ProvideDbParameter("DiscoveredNodeId", System.Data.DbType.Int32);
            DbParameter parameterDiscoveriedInterfaceID = provider.ProvideDbParameter("DiscoveredInterfaceID", System.Data.DbType.Int32);
            DbParameter parameterInterfaceIndex = provider.ProvideDbParameter("InterfaceIndex", System.Data.DbType.Int32);
            // The text parameters are given maximum sizes of 512, 255 or 100 characters. These
            // sizes go with the parameter and are not checked against the item's strings here.
            DbParameter parameterInterfaceName = provider.ProvideNoValueDbParameter("InterfaceName", System.Data.DbType.String, 512);
            DbParameter parameterInterfaceType = provider.ProvideDbParameter("InterfaceType", System.Data.DbType.Int32);
            DbParameter parameterInterfaceSubType = provider.ProvideDbParameter("InterfaceSubType", System.Data.DbType.Int32);
            DbParameter parameterInterfaceTypeDescription = provider.ProvideNoValueDbParameter("InterfaceTypeDescription", System.Data.DbType.String, 255);
            DbParameter parameterOperStatus = provider.ProvideDbParameter("OperStatus", System.Data.DbType.Int32);
            DbParameter parameterAdminStatus = provider.ProvideDbParameter("AdminStatus", System.Data.DbType.Int32);
            DbParameter parameterPhysicalAddress = provider.ProvideNoValueDbParameter("PhysicalAddress", System.Data.DbType.String, 100);
            DbParameter parameterIfName = provider.ProvideNoValueDbParameter("IfName", System.Data.DbType.String, 100);
            DbParameter parameterInterfaceAlias = provider.ProvideNoValueDbParameter("InterfaceAlias", System.Data.DbType.String, 255);
            DbParameter parameterInterfaceTypeName = provider.ProvideNoValueDbParameter("InterfaceTypeName", System.Data.DbType.String, 255);
            DbParameter parameterInterfaceSpeed = provider.ProvideDbParameter("InterfaceSpeed", System.Data.DbType.Decimal);
            DbParameter parameterInterfaceHighSpeed = provider.ProvideDbParameter("InterfaceHighSpeed", System.Data.DbType.Decimal);
            DbParameter parameterMergedStatus = provider.ProvideDbParameter("MergedStatus", System.Data.DbType.Int32);
            // The value bound here is DateTime.UtcNow taken when the rows are built, not the
            // item's own LastUpdateUtc.
            DbParameter parameterLastUpdateUtc = provider.ProvideDbParameter("LastUpdateUtc", System.Data.DbType.DateTime);


            // The position of each parameter in this list must match the slot with the same index
            // in the ArrayList built per item. For example, slot 0 is DiscoveredNodeId and slot 16
            // is the UTC time. Reordering either side alone would bind values to the wrong
            // columns.
            List<DbParameter> sqlParameters = new List<DbParameter>
            {
                parameterDiscoveredNodeID,
                parameterDiscoveriedInterfaceID,
                parameterInterfaceIndex,
                parameterInterfaceName,
                parameterInterfaceType,
                parameterInterfaceSubType,
                parameterInterfaceTypeDescription,
                parameterOperStatus,
                parameterAdminStatus,
                parameterPhysicalAddress,
                parameterIfName,
                parameterInterfaceAlias,
                parameterInterfaceTypeName,
                parameterInterfaceSpeed,
                parameterInterfaceHighSpeed,
                parameterMergedStatus,
                parameterLastUpdateUtc,
            };

            // Inserts run before updates. Each item in toInsert supplies all 17 columns, including
            // its DiscoveredInterfaceID.
            ExecuteNonQueryForCollection(
                @"INSERT INTO [DiscoveredInterfaces](
                            DiscoveredNodeId, DiscoveredInterfaceID, InterfaceIndex, InterfaceName, InterfaceType,
	                        InterfaceSubType, InterfaceTypeDescription, OperStatus, AdminStatus, PhysicalAddress, IfName, InterfaceAlias,
                            InterfaceTypeName, InterfaceSpeed, InterfaceHighSpeed, MergedStatus, LastUpdateUtc)
                            VALUES(
                            @DiscoveredNodeId, @DiscoveredInterfaceID, @InterfaceIndex, @InterfaceName, @InterfaceType,
	                        @InterfaceSubType, @InterfaceTypeDescription, @OperStatus, @AdminStatus, @PhysicalAddress, @IfName, @InterfaceAlias,
                            @InterfaceTypeName, @InterfaceSpeed, @InterfaceHighSpeed, @MergedStatus, @LastUpdateUtc )",
                toInsert,
                sqlParameters);

            // Rows are matched on the same three-part key that GetSqlSubsets uses. InterfaceIndex
            // and InterfaceSubType sit in the WHERE clause, and DiscoveredInterfaceID is not
            // assigned, so an update keeps the stored id and key. The full 17-parameter list is
            // still passed so that each value row lines up with it.
            ExecuteNonQueryForCollection(
                @"UPDATE [DiscoveredInterfaces]
                               SET  InterfaceIndex = @InterfaceIndex, InterfaceName = @InterfaceName, InterfaceType = @InterfaceType,
                                    InterfaceTypeDescription = @InterfaceTypeDescription, OperStatus = @OperStatus, AdminStatus = @AdminStatus, PhysicalAddress = @PhysicalAddress,
                                    IfName = @IfName, InterfaceAlias = @InterfaceAlias, InterfaceTypeName = @InterfaceTypeName, InterfaceSpeed = @InterfaceSpeed, InterfaceHighSpeed = @InterfaceHighSpeed, MergedStatus = @MergedStatus, LastUpdateUtc = @LastUpdateUtc
                               WHERE DiscoveredNodeId = @DiscoveredNodeId AND InterfaceIndex = @InterfaceIndex AND InterfaceSubType = @InterfaceSubType",
                toUpdate,
                sqlParameters);
        }

        /// <summary>
        /// Loads the whole table with an explicit column list, so the ordinals in the mapper below
        /// match the SELECT order. An empty table returns an empty list, not null.
        /// </summary>
        public IList<StoredDiscoveredInterface> GetAllInterfaces()
        {
            InitValidator();
            return
                sqlHelper.ExecuteReader<List<StoredDiscoveredInterface>>(
                    null,
                    @"SELECT DiscoveredNodeId,
	DiscoveredInterfaceId,
	InterfaceIndex,
	InterfaceName,
	InterfaceType,
	InterfaceSubType,
	InterfaceTypeDescription,
	OperStatus,
	AdminStatus,
	PhysicalAddress,
	IfName,
	InterfaceAlias,
	InterfaceTypeName,
	InterfaceSpeed,
	InterfaceHighSpeed,
	MergedStatus,
	LastUpdateUtc FROM [DiscoveredInterfaces]",
                    (reader =>
                    {
                        List<StoredDiscoveredInterface> objects = new List<StoredDiscoveredInterface>();

                        while(reader.Read())
                        {
                            // LastUpdateUtc is read with GetDateTime and has no fallback. The text
                            // columns fall back to an empty string, the speeds to 0, and
                            // MergedStatus to the enum value 0.
                            StoredDiscoveredInterface singleIf = new StoredDiscoveredInterface
                            {
                                DiscoveredNodeId = reader.GetInt32(0),
                                DiscoveredInterfaceId = reader.GetInt32(1),
                                InterfaceIndex = reader.GetInt32(2),
                                InterfaceName = ValueOrDefault(reader, 3, string.Empty),
                                InterfaceType = reader.GetInt32(4),
                                InterfaceSubType = reader.GetInt32(5),
                                InterfaceTypeDescription = ValueOrDefault(reader, 6, string.Empty),
                                OperStatus = reader.GetInt32(7),
                                AdminStatus = reader.GetInt32(8),
                                PhysicalAddress = ValueOrDefault(reader, 9, string.Empty),
                                IfName = ValueOrDefault(reader, 10, string.Empty),
                                InterfaceAlias = ValueOrDefault(reader, 11, string.Empty),
                                InterfaceTypeName = ValueOrDefault(reader, 12, string.Empty),
                                InterfaceSpeed = ValueOrDefault(reader, 13, 0M),
                                InterfaceHighSpeed = ValueOrDefault(reader, 14, 0M),
                                MergedStatus = ValueOrDefault<Common.Enums.Merging.MergedStatus>(reader, 15,0),
                                LastUpdateUtc = reader.GetDateTime(16)
                            };

                            objects.Add(singleIf);
                        }

                        return objects;
                    }));
        }

        /// <summary>
        /// Returns every interface row of one node, or an empty list when the node has none. The
        /// results come in whatever order the query returns them.
        /// </summary>
        public IList<StoredDiscoveredInterface> GetChildInterfacesForNode(int nodeId)
        {
            InitValidator();
            return sqlHelper.ExecuteReader<List<StoredDiscoveredInterface>>(
                null,
                "SELECT * FROM [DiscoveredInterfaces] WHERE DiscoveredNodeId = @nodeId",
                (reader =>
                    {
                        List<StoredDiscoveredInterface> objects = new List<StoredDiscoveredInterface>();

                        while (reader.Read())
                        {
                            // SELECT * is read by ordinal, so this mapping depends on the table's
                            // column order matching the list in GetAllInterfaces. Unlike
                            // GetAllInterfaces, a missing LastUpdateUtc is replaced by the local
                            // DateTime.Now.
                            StoredDiscoveredInterface singleIf = new StoredDiscoveredInterface
                                                                     {
                                                                         DiscoveredNodeId = reader.GetInt32(0),
                                                                         DiscoveredInterfaceId = reader.GetInt32(1),
                                                                         InterfaceIndex = reader.GetInt32(2),
                                                                         InterfaceName =
                                                                             ValueOrDefault(
                                                                                 reader,
                                                                                 3,
                                                                                 string.Empty),
                                                                         InterfaceType = reader.GetInt32(4),
                                                                         InterfaceSubType = reader.GetInt32(5),
                                                                         InterfaceTypeDescription =
                                                                             ValueOrDefault(
                                                                                 reader,
                                                                                 6,
                                                                                 string.Empty),
                                                                         OperStatus = reader.GetInt32(7),
                                                                         AdminStatus = reader.GetInt32(8),
                                                                         PhysicalAddress =
                                                                             ValueOrDefault(
                                                                                 reader,
                                                                                 9,
                                                                                 string.Empty),
                                                                         IfName = ValueOrDefault(reader, 10, string.Empty),
                                                                         InterfaceAlias = ValueOrDefault(
                                                                             reader,
                                                                             11,
                                                                             string.Empty),
                                                                         InterfaceTypeName =
                                                                             ValueOrDefault(
                                                                                 reader,
                                                                                 12,
                                                                                 string.Empty),
                                                                         InterfaceSpeed = ValueOrDefault(reader, 13, 0M),
                                                                         InterfaceHighSpeed = ValueOrDefault(
                                                                             reader,
                                                                             14,
                                                                             0M),
                                                                         MergedStatus = ValueOrDefault<Common.Enums.Merging.MergedStatus>(reader, 15, 0),
                                                                         LastUpdateUtc =
                                                                             ValueOrDefault(
                                                                                 reader,
                                                                                 16,
                                                                                 DateTime.Now)
                                                                     };

                            objects.Add(singleIf);
                        }

                        return objects;
                    }),
                provider.ProvideDbParameter("@nodeId", System.Data.DbType.Int32, nodeId));
        }

        /// <summary>
        /// Looks up a node's interface by DiscoveredNodeId and InterfaceIndex only. If rows with
        /// different InterfaceSubType values share that index, the first row the query yields is
        /// returned. The query has no ORDER BY, so which row comes first is not fixed.
        /// </summary>
        public StoredDiscoveredInterface GetSpecificChildInterfaceForNode(int nodeId, int interfaceIndex)
        {
            InitValidator();
            return
                sqlHelper.ExecuteReader<StoredDiscoveredInterface>(
                    null,
                    "SELECT * FROM [DiscoveredInterfaces] WHERE DiscoveredNodeId = @nodeId AND InterfaceIndex = @ifIndex",
                    (reader =>
                        {

                            // The loop body returns on the first row, so at most one row is mapped
                            // and any further rows are never read.
                            while (reader.Read())
                            {
                                return new StoredDiscoveredInterface
                                        {
                                            DiscoveredNodeId = reader.GetInt32(0),
                                            DiscoveredInterfaceId = reader.GetInt32(1),
                                            InterfaceIndex = reader.GetInt32(2),
                                            InterfaceName =
                                                ValueOrDefault(
                                                    reader,
                                                    3,
                                                    string.Empty),
                                            InterfaceType = reader.GetInt32(4),
                                            InterfaceSubType = reader.GetInt32(5),
                                            InterfaceTypeDescription =
                                                ValueOrDefault(
                                                    reader,
                                                    6,
                                                    string.Empty),
                                            OperStatus = reader.GetInt32(7),
                                            AdminStatus = reader.GetInt32(8),
                                            PhysicalAddress =
                                                ValueOrDefault(
                                                    reader,
                                                    9,
                                                    string.Empty),
                                            IfName = ValueOrDefault(reader, 10, string.Empty),
                                            InterfaceAlias = ValueOrDefault(
                                                reader,
                                                11,
                                                string.Empty),
                                            InterfaceTypeName =
                                                ValueOrDefault(
                                                    reader,
                                                    12,
                                                    string.Empty),
                                            InterfaceSpeed = ValueOrDefault(reader, 13, 0M),
                                            InterfaceHighSpeed = ValueOrDefault(
                                                reader,
                                                14,
                                                0M),
                                            MergedStatus = ValueOrDefault<Common.Enums.Merging.MergedStatus>(reader, 15, 0),
                                            LastUpdateUtc =
                                                ValueOrDefault(
                                                    reader,
                                                    16,
                                                    DateTime.Now)
                                        };

                            }

                            // Reached only when the query returns no rows, so callers get null
                            // rather than an empty object.
                            return null;
                        }),
                    provider.ProvideDbParameter("@nodeId", System.Data.DbType.Int32, nodeId),
                    provider.ProvideDbParameter("@ifIndex", System.Data.DbType.Int32, interfaceIndex));
        }

        /// <summary>
        /// Splits items into new and existing sets by comparing (DiscoveredNodeId, InterfaceIndex,
        /// InterfaceSubType) against the whole stored table and against the sets built so far. An
        /// item can land in toInsert, in toUpdate or in neither, and the input order decides which
        /// of several duplicates is kept.
        /// </summary>
        private void GetSqlSubsets(IEnumerable<StoredDiscoveredInterface> discoveredInterfaces, out List<StoredDiscoveredInterface> toInsert, out List<StoredDiscoveredInterface> toUpdate)
        {
            toInsert = new List<StoredDiscoveredInterface>();
            toUpdate = new List<StoredDiscoveredInterface>();

            //Note that calling this method for each element in discovered node set is more sql performance optimal. 
            //However, this would generate more executions, which are in overall more expensive.
            var allStored = GetAllInterfaces();

            // Every check below is a linear Any scan, so the cost grows with the number of items
            // times the number of stored rows plus the number of items already collected.
            foreach (var discoveredIf in discoveredInterfaces)
            {
                // An item is inserted when its key is neither stored nor already queued for
                // insert. For example, with nothing stored and two items both keyed (node 1, index
                // 3, subtype 0), the first goes to toInsert. The second fails this test because
                // the first is queued, and it fails the update test because the key is not stored,
                // so it is dropped.
                if (!allStored.Any(stored => stored.DiscoveredNodeId == discoveredIf.DiscoveredNodeId && stored.InterfaceIndex == discoveredIf.InterfaceIndex && stored.InterfaceSubType == discoveredIf.InterfaceSubType) && !toInsert.Any(stored => stored.DiscoveredNodeId == discoveredIf.DiscoveredNodeId && stored.InterfaceIndex == discoveredIf.InterfaceIndex && stored.InterfaceSubType == discoveredIf.InterfaceSubType))
                {
                    toInsert.Add(discoveredIf);
                    continue;
                }

                // An item is updated when its key is stored and not yet queued for update. A later
                // item with the same stored key is skipped, so the first occurrence's values are
                // the ones written.
                if (allStored.Any(stored => stored.DiscoveredNodeId == discoveredIf.DiscoveredNodeId && stored.InterfaceIndex == discoveredIf.InterfaceIndex && stored.InterfaceSubType == discoveredIf.InterfaceSubType) && !toUpdate.Any(stored => stored.DiscoveredNodeId == discoveredIf.DiscoveredNodeId && stored.InterfaceIndex == discoveredIf.InterfaceIndex && stored.InterfaceSubType == discoveredIf.InterfaceSubType))
                {
                    toUpdate.Add(discoveredIf);
                }
            }
        }

        /// <summary>
        /// Turns each item into a list of 17 values in parameter order and hands all of them, with
        /// the shared parameter objects, to sqlHelper in one call for the given statement.
        /// </summary>
        private void ExecuteNonQueryForCollection(string query, IEnumerable<StoredDiscoveredInterface> collection, List<DbParameter> sqlParameters)
        {
            // Each ArrayList must line up with sqlParameters by index. A null MergedStatus is
            // written as the enum's default value. The last slot is the current UTC time, taken
            // when each entry's value list is built.
            var args =
                collection.Select(
                    entry =>
                    new ArrayList
                        {
                            entry.DiscoveredNodeId,
                            entry.DiscoveredInterfaceId,
                            entry.InterfaceIndex,
                            entry.InterfaceName,
                            entry.InterfaceType,
                            entry.InterfaceSubType,
                            entry.InterfaceTypeDescription,
                            entry.OperStatus,
                            entry.AdminStatus,
                            entry.PhysicalAddress,
                            entry.IfName,
                            entry.InterfaceAlias,
                            entry.InterfaceTypeName,
                            entry.InterfaceSpeed,
                            entry.InterfaceHighSpeed,
                            entry.MergedStatus.GetValueOrDefault(),
                            DateTime.UtcNow
                        }).ToList();

            // ToList above builds every value list before this call, so an empty collection
            // reaches sqlHelper as an empty argument list.
            sqlHelper.ExecuteNonQuery(null, query, sqlParameters, args);
        }

        /// <summary>
        /// Returns the largest DiscoveredInterfaceId in the table, or 0 when the scalar result is
        /// not an int.
        /// </summary>
        public int GetMaximumDiscoveredInterfaceId()
        {
            object result = sqlHelper.ExecuteScalar("select max(DiscoveredInterfaceId) from DiscoveredInterfaces");

            // Any result that is not a boxed int, including null, gives 0. An empty table, where
            // MAX yields no value, therefore reports 0 instead of throwing on the cast.
            if (!(result is int))
            {
                return 0;
            }

            return (int)result;
        }

        /// <summary>
        /// Looks up a row by DiscoveredNodeId and DiscoveredInterfaceId rather than by interface
        /// index. All matching rows are read into a list, and FirstOrDefault then returns the first
        /// one, or null when there is none.
        /// </summary>
        public StoredDiscoveredInterface GetInterface(int nodeId, int interfaceId)
        {
            InitValidator();
            return
                sqlHelper.ExecuteReader<List<StoredDiscoveredInterface>>(
                    null,
                    "SELECT * FROM [DiscoveredInterfaces] WHERE DiscoveredNodeId = @nodeId and DiscoveredInterfaceId = @interfaceId",
                    (reader =>
                    {
                        List<StoredDiscoveredInterface> objects = new List<StoredDiscoveredInterface>();

                        while (reader.Read())
                        {
                            // This uses the same ordinal mapping as GetChildInterfacesForNode,
                            // including the local DateTime.Now fallback when LastUpdateUtc is
                            // missing.
                            StoredDiscoveredInterface singleIf = new StoredDiscoveredInterface
                            {
                                DiscoveredNodeId = reader.GetInt32(0),
                                DiscoveredInterfaceId = reader.GetInt32(1),
                                InterfaceIndex = reader.GetInt32(2),
                                InterfaceName = ValueOrDefault(reader, 3, string.Empty),
                                InterfaceType = reader.GetInt32(4),
                                InterfaceSubType = reader.GetInt32(5),
                                InterfaceTypeDescription = ValueOrDefault(reader, 6, string.Empty),
                                OperStatus = reader.GetInt32(7),
                                AdminStatus = reader.GetInt32(8),
                                PhysicalAddress = ValueOrDefault(reader, 9, string.Empty),
                                IfName = ValueOrDefault(reader, 10, string.Empty),
                                InterfaceAlias = ValueOrDefault(reader, 11, string.Empty),
                                InterfaceTypeName = ValueOrDefault(reader, 12, string.Empty),
                                InterfaceSpeed = ValueOrDefault(reader, 13, 0M),
                                InterfaceHighSpeed = ValueOrDefault(reader, 14, 0M),
                                MergedStatus = ValueOrDefault<Common.Enums.Merging.MergedStatus>(reader, 15, 0),
                                LastUpdateUtc = ValueOrDefault(reader, 16, DateTime.Now)
                            };

                            objects.Add(singleIf);
                        }

                        return objects;
                    }), 
                provider.ProvideDbParameter("@nodeId", System.Data.DbType.Int32, nodeId),
                provider.ProvideDbParameter("@interfaceId", System.Data.DbType.Int32, interfaceId)).FirstOrDefault();
        }
    }
}

/*
 * Reads node MAC address rows and bulk-writes them through the upsert base class. Every read query
 * leaves out null, empty and all-zero MAC values. The topology method runs a count query, then the
 * matching data query, and pairs each MAC row with its node's parsed primary IP. The other readers
 * hand their query to EntityHydrator. Insert trims MAC values, converts timestamps, keeps one row
 * per node and MAC, and passes the result to Upsert, which the constructor sets up with a temp
 * table, its preparation script and a stored procedure name.
 */
namespace ValteMex.Orion.Core.Common.DALs
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Net;
    using ValteMex.Logging;
    using ValteMex.Orion.Common;
    using ValteMex.Data.SQL;
    using ValteMex.Orion.Core.Common.Data;
    using ValteMex.Orion.Core.Common.Models;

    public class NodeMacAddressDAL : UpsertDALBase, INodeMacAddresDAL
    {
        /// <summary>
        /// '000000000000' is the twelve-character all-zero MAC and is treated like an empty value.
        /// </summary>
        private const string MacSqlQuery = @"
SELECT * FROM [dbo].[NodeMACAddresses] WITH (NOLOCK)
WHERE [MAC] IS NOT NULL AND LEN([MAC]) > 0 AND [MAC] <> '000000000000'";

        private const string MacSqlQueryByNodeId = @"
SELECT * FROM [dbo].[NodeMACAddresses] WITH (NOLOCK)
WHERE [MAC] IS NOT NULL AND LEN([MAC]) > 0 AND [MAC] <> '000000000000' AND NodeID = @nodeId";

        private const string MacSqlQueryByEngineId = @"
SELECT m.* FROM [dbo].[NodeMACAddresses] m WITH (NOLOCK)
    JOIN [dbo].[Nodes] n WITH (NOLOCK) ON m.NodeID = n.NodeID 
WHERE n.EngineID = @engineId 
    AND m.[MAC] IS NOT NULL AND LEN(m.[MAC]) > 0 AND m.[MAC] <> '000000000000'";

        private const string TopologyMacSqlQuery = @"
SELECT n.IP_Address, mac.MAC, mac.[DateTime], mac.NodeID FROM Nodes as n WITH (NOLOCK)
INNER JOIN NodeMACAddresses as mac WITH (NOLOCK) ON mac.NodeID = n.NodeID
WHERE [MAC] IS NOT NULL AND LEN([MAC]) > 0 AND [MAC] <> '000000000000' AND n.IP_Address<>@ip";

        private const string TopologyMacWithoutDuplicatesSqlQuery = @"
SELECT MIN(n.IP_Address) IP_Address, mac.MAC, MIN(mac.[DateTime]) DateTime, MIN(mac.NodeID) NodeID FROM Nodes as n WITH (NOLOCK) 
INNER JOIN NodeMACAddresses as mac WITH (NOLOCK) ON mac.NodeID = n.NodeID 
WHERE [MAC] IS NOT NULL AND LEN([MAC]) > 0 AND [MAC] <> '000000000000' AND n.IP_Address<>@ip 
GROUP BY mac.MAC
HAVING COUNT(1) = 1";
        
        /// <summary>
        /// Uses the same join and filter as TopologyMacSqlQuery, so the count matches its rows
        /// unless the data changes between the two calls.
        /// </summary>
        private const string CountQuery = @"SELECT COUNT(*) FROM Nodes as n WITH (NOLOCK)
INNER JOIN NodeMACAddresses as mac WITH (NOLOCK) ON mac.NodeID = n.NodeID
WHERE [MAC] IS NOT NULL AND LEN([MAC]) > 0 AND [MAC] <> '000000000000' AND n.IP_Address<>@ip";

        /// <summary>
        /// Counts the groups that pass the HAVING filter, matching the rows of
        /// TopologyMacWithoutDuplicatesSqlQuery.
        /// </summary>
        private const string CountWithoutDuplicatesQuery = @"SELECT COUNT(T.column1) FROM ( 
SELECT 1 column1 FROM Nodes as n WITH (NOLOCK) 
INNER JOIN NodeMACAddresses as mac WITH (NOLOCK) ON mac.NodeID = n.NodeID 
WHERE [MAC] IS NOT NULL AND LEN([MAC]) > 0 AND [MAC] <> '000000000000' AND n.IP_Address<>@ip 
GROUP BY mac.MAC 
HAVING COUNT(1) = 1) as T";

        private const string tempTableName = "#NodeMACAddresses";

        /// <summary>
        /// The temp table copies the NodeMACAddresses columns and gets a primary key on NodeID and
        /// MAC, so a batch can hold each pair only once. Insert therefore collapses duplicate pairs
        /// before calling Upsert. Later calls truncate the table instead of rebuilding it.
        /// </summary>
        private static readonly string prepareTempTable = $@"SET NOCOUNT, XACT_ABORT ON;

IF OBJECT_ID('tempdb..{tempTableName}') IS NULL
BEGIN
    SELECT * INTO {tempTableName} FROM [NodeMACAddresses] WHERE 1=2;
    ALTER TABLE {tempTableName} ADD PRIMARY KEY([NodeID] ASC, [MAC] ASC)
END
ELSE
BEGIN
    TRUNCATE TABLE {tempTableName}
END";


        public NodeMacAddressDAL()
            : base(tempTableName, prepareTempTable, "swsp_UpdateNodeMACAddresses")
        {

        }

        /// <summary>
        /// When ignoreDuplicates is true, a MAC seen on more than one row is left out entirely.
        /// </summary>
        public IList<Tuple<IPAddress, NodeMacAddress>> GetAllNodeMacAddressesForTopology(bool ignoreDuplicates = false)
        {
            int count;
            using (SqlCommand countCmd = SqlHelper.GetTextCommand(ignoreDuplicates ? CountWithoutDuplicatesQuery : CountQuery))
            {
                countCmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                count = (int)SqlHelper.ExecuteScalar(countCmd);
            }

            // The count only sets the initial capacity, and rows with an unparseable node IP are
            // skipped below.
            List<Tuple<IPAddress, NodeMacAddress>> nodeMacAddressForLine = new List<Tuple<IPAddress, NodeMacAddress>>(count);

            using (SqlCommand sqlCmd = SqlHelper.GetTextCommand(ignoreDuplicates ? TopologyMacWithoutDuplicatesSqlQuery : TopologyMacSqlQuery))
            {
                sqlCmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                using (IDataReader reader = SqlHelper.ExecuteReader(sqlCmd))
                {
                    while (reader.Read())
                    {
                        IPAddress ipAddress;
                        if (IPAddress.TryParse(DatabaseFunctions.GetString(reader, "IP_Address"), out ipAddress))
                        {
                            nodeMacAddressForLine.Add(new Tuple<IPAddress, NodeMacAddress>(ipAddress, new NodeMacAddress
                            {
                                MAC = DatabaseFunctions.GetString(reader, "MAC"),
                                DateTime = DatabaseFunctions.GetDateTime(reader, "DateTime"),
                                NodeID = DatabaseFunctions.GetInt32(reader, "NodeID")
                            }));
                        }
                    }
                }
            }

            return nodeMacAddressForLine;
        }

        public IList<NodeMacAddress> GetAllNodeMacAddresses()
        {
            return EntityHydrator.PopulateCollectionFromSql<NodeMacAddress>(MacSqlQuery);
        }

        public IList<NodeMacAddress> GetNodeMacAddressesByNode(int nodeId)
        {
            // The using block disposes the command only after PopulateCollectionFromSqlCommand
            // returns, so the result is built while the command is still alive.
            using (var cmd = new SqlCommand(MacSqlQueryByNodeId))
            {
                cmd.Parameters.AddWithValue("nodeId", nodeId);
                return EntityHydrator.PopulateCollectionFromSqlCommand<NodeMacAddress>(cmd);
            }
        }

        public IList<NodeMacAddress> GetNodeMacAddressesByEngine(int engineId)
        {
            using (var cmd = new SqlCommand(MacSqlQueryByEngineId))
            {
                cmd.Parameters.AddWithValue("engineId", engineId);
                return EntityHydrator.PopulateCollectionFromSqlCommand<NodeMacAddress>(cmd);
            }
        }

        /// <summary>
        /// A null argument throws, and an empty sequence returns without touching the database.
        /// </summary>
        public void Insert(IEnumerable<NodeMacAddress> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            if (!items.Any())
            {
                return;
            }

            // trim long macs for MAC columns doesn't crash
            items = items.Select(m =>
            {
                // MAC must not be null here. Values longer than 50 characters are cut to their
                // first 50.
                m.MAC = m.MAC.Length > 50 ? m.MAC.Substring(0, 50) : m.MAC;
                // DateTime values of Unspecified kind are treated as UTC and converted, and Local
                // values stay as they are. This Select is lazy, so it runs only when ToArray
                // enumerates it below.
                m.DateTime = m.DateTime.ToLocalTime();
                return m;
            });

            // select newer mac address
            var distinct = items
                .Choose(i => (i.NodeID, i.MAC), (i1, i2) => i1.DateTime >= i2.DateTime ? i1 : i2)
                .ToArray();

            Upsert(new EnumerableDataReader<NodeMacAddress>(GetNodeMacAddressPropertyAccessor(), distinct));
        }

        /// <summary>
        /// The NodeID, MAC and DateTime column names are what the data reader exposes to Upsert.
        /// </summary>
        private PropertyAccessorBase<NodeMacAddress> GetNodeMacAddressPropertyAccessor()
        {
            return new SinglePropertyAccessor<NodeMacAddress>()
           .AddColumn("NodeID", nm => nm.NodeID)
           .AddColumn("MAC", nm => nm.MAC)
           .AddColumn("DateTime", nm => nm.DateTime);
        }

    }
}

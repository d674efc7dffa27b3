/*
 * Bulk-writes node IP address rows through the upsert base class and reads them back, either as a
 * plain list or paired with each owning node's primary address for topology. Insert drops items
 * that match on every field, wraps the rest in a data reader whose columns come from
 * GetNodeIPAddressPropertyAccessor, and passes it to Upsert. The constructor gives Upsert a temp
 * table name, the script that creates or empties that table, and a stored procedure name. The
 * static readers run text queries through SqlHelper, and CreateNodeIPAddresses turns each row into
 * a NodeIPAddresses by matching column names, so one mapper serves every query's column set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class NodeIPAddressesDAL : UpsertDALBase, INodeIPAddressesDAL
    {
        private const string TopologyQuery =
            @"SELECT n.IP_Address, a.InterfaceIndex, a.IPAddress, a.IPAddressN,a.SubnetMask, a.NodeID FROM Nodes AS n WITH(NOLOCK)
INNER JOIN NodeIPAddresses AS a WITH (NOLOCK) ON a.NodeID = n.NodeID
WHERE n.IP_Address<>@ip AND a.IPAddress <> @ip";

        private const string TopologyQueryWithoutDuplicates = @"SELECT MIN(n.IP_Address) IP_Address, MIN(a.InterfaceIndex) InterfaceIndex, a.IPAddress, 
CONVERT(uniqueidentifier, MIN(CONVERT(binary(16), a.IPAddressN))) IPAddressN ,MIN(a.SubnetMask) SubnetMask, 
MIN(a.NodeID) NodeID 
FROM Nodes AS n WITH(NOLOCK) 
INNER JOIN NodeIPAddresses AS a WITH (NOLOCK) ON a.NodeID = n.NodeID 
WHERE n.IP_Address<>@ip AND a.IPAddress <> @ip 
GROUP BY a.IPAddress 
HAVING COUNT(1) = 1";

        /// <summary>
        /// Uses the same join and filter as TopologyQuery, so its result matches that query's row
        /// count unless the data changes between the two statements.
        /// </summary>
        private const string CountQuery =
            @"SELECT Count(*) FROM Nodes AS n WITH(NOLOCK)
INNER JOIN NodeIPAddresses AS a WITH (NOLOCK) ON a.NodeID = n.NodeID
WHERE n.IP_Address<>@ip AND a.IPAddress <> @ip";

        /// <summary>
        /// Counts the groups that survive the HAVING filter, which equals the row count of
        /// TopologyQueryWithoutDuplicates.
        /// </summary>
        private const string CountQueryWithoutDuplicates = @"SELECT COUNT(T.column1) FROM (
SELECT 1 as column1 
FROM Nodes AS n WITH(NOLOCK) 
INNER JOIN NodeIPAddresses AS a WITH (NOLOCK) ON a.NodeID = n.NodeID 
WHERE n.IP_Address<>@ip AND a.IPAddress <> @ip 
GROUP BY a.IPAddress 
HAVING COUNT(1) = 1) as T";

        private static readonly Log log = new Log();

        private const string tempTableName = "#NodeIPAddresses";

        /// <summary>
        /// On first use in a session this copies the NodeIPAddresses columns into an empty temp
        /// table (WHERE 1=2 returns no rows) and adds a clustered index on NodeID and IPAddress.
        /// Later calls truncate the table, so each batch starts empty. XACT_ABORT ON rolls back the
        /// whole transaction on a runtime error.
        /// </summary>
        private static readonly string prepareTempTable = $@"SET NOCOUNT, XACT_ABORT ON;

IF OBJECT_ID('tempdb..{tempTableName}') IS NULL
BEGIN
    SELECT * INTO {tempTableName} FROM [NodeIPAddresses] WHERE 1=2;
    CREATE CLUSTERED INDEX [IX_NodeIPAddresses_NodeID_IPAddress] ON {tempTableName} ([NodeID] ASC, [IPAddress] ASC)
END
ELSE
BEGIN
    TRUNCATE TABLE {tempTableName}
END";

        /// <summary>
        /// Compares items on all six fields, so only exact copies count as duplicates.
        /// </summary>
        private IEqualityComparer<NodeIPAddressItem> ipComparer = new Comparer();

        public NodeIPAddressesDAL() :
            base(tempTableName, prepareTempTable, "swsp_UpdateNodeIPAddresses")
        {

        }

        /// <summary>
        /// A null argument throws, and an empty sequence returns without touching the database.
        /// </summary>
        public void Insert(IEnumerable<NodeIPAddressItem> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            if (!items.Any())
            {
                return;
            }

            // Distinct removes only exact copies. Two items with the same address but different
            // SubnetMask values both reach Upsert.
            Upsert(new EnumerableDataReader<NodeIPAddressItem>(GetNodeIPAddressPropertyAccessor(), items.Distinct(ipComparer)));
        }

        /// <summary>
        /// Returns each address row paired with its node's parsed primary IP. When ignoreDuplicates
        /// is true, addresses found on more than one row are left out.
        /// </summary>
        public static List<Tuple<IPAddress, NodeIPAddresses>> GetAllIPAddressesForTopology(bool ignoreDuplicates = false)
        {
            int count;
            // The count query is chosen to match the data query below, so the capacity fits the
            // rows that come back.
            using (SqlCommand countCmd = SqlHelper.GetTextCommand(ignoreDuplicates ? CountQueryWithoutDuplicates : CountQuery))
            {
                countCmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                count = (int)SqlHelper.ExecuteScalar(countCmd);
            }
            // The count only presizes the list, and the list may end up with fewer entries because
            // of the parse check below.
            List<Tuple<IPAddress, NodeIPAddresses>> ipAddresses = new List<Tuple<IPAddress, NodeIPAddresses>>(count);

            using (SqlCommand sqlCmd = SqlHelper.GetTextCommand(ignoreDuplicates ? TopologyQueryWithoutDuplicates : TopologyQuery))
            {
                sqlCmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                using (IDataReader reader = SqlHelper.ExecuteReader(sqlCmd))
                {
                    while (reader.Read())
                    {
                        IPAddress ipAddress;
                        // Rows whose node IP_Address is not a parseable IP are skipped without any
                        // log entry.
                        if (IPAddress.TryParse(DatabaseFunctions.GetString(reader, "IP_Address"), out ipAddress))
                        {
                            ipAddresses.Add(new Tuple<IPAddress, NodeIPAddresses>(ipAddress, CreateNodeIPAddresses(reader)));
                        }
                    }
                }
            }

            return ipAddresses;
        }

        public static List<NodeIPAddresses> GetAllIpAddresses()
        {
            return LoadData(@"SELECT NodeID, IPAddress, IPAddressN, InterfaceIndex, SubnetMask FROM NodeIPAddresses WITH (NOLOCK)", null);
        }

        /// <summary>
        /// With the error flag set to true, any call to this overload fails to compile.
        /// </summary>
        [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
        public static List<NodeIPAddresses> GetAllIpAddresses(int nodeId)
        {
            const string sql = @"SELECT NodeID, IPAddress, IPAddressN, InterfaceIndex, SubnetMask FROM NodeIPAddresses WITH (NOLOCK) WHERE NodeIPAddresses.NodeID=@NodeId";

            SqlParameter[] sqlParamList = { new SqlParameter("@NodeId", nodeId) };
            return LoadData(sql, sqlParamList);
        }

        /// <summary>
        /// A null parameter array means the query runs with no parameters.
        /// </summary>
        private static List<NodeIPAddresses> LoadData(string sql, SqlParameter[] sqlParamList)
        {
            List<NodeIPAddresses> ipAddresses = new List<NodeIPAddresses>();

            using (SqlCommand sqlCmd = SqlHelper.GetTextCommand(sql))
            {
                if (sqlParamList != null)
                {
                    sqlCmd.Parameters.AddRange(sqlParamList);
                }

                using (IDataReader reader = SqlHelper.ExecuteReader(sqlCmd))
                {
                    while (reader.Read())
                    {
                        ipAddresses.Add(CreateNodeIPAddresses(reader));
                    }
                }
            }

            return ipAddresses;
        }

        /// <summary>
        /// Walks only the columns the reader actually returned. A field whose column is missing
        /// keeps its default, and any column not listed here, such as IP_Address from the topology
        /// queries, is logged at debug level and ignored.
        /// </summary>
        private static NodeIPAddresses CreateNodeIPAddresses(IDataReader reader)
        {
            NodeIPAddresses ipAddress = new NodeIPAddresses();

            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name = reader.GetName(i);
                switch (name)
                {
                    case "NodeID":
                        ipAddress.NodeID = DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "IPAddress":
                        ipAddress.IpAddress = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "IPAddressN":
                        ipAddress.IPAddressGUID = (SqlGuid)DatabaseFunctions.GetGuid(reader, i);
                        break;
                    case "InterfaceIndex":
                        ipAddress.InterfaceIndex = DatabaseFunctions.GetNullableInt32(reader, i);
                        break;
                    case "SubnetMask":
                        ipAddress.SubnetMask = DatabaseFunctions.GetString(reader, i);
                        break;
                    default:
                        log.DebugFormat("Skipping Node property {0}, value {1}", name, reader[i]);
                        break;
                }
            }
            return ipAddress;
        }

        /// <summary>
        /// The column names given here are the names the EntityDataReader exposes to Upsert, each
        /// read from the matching item property.
        /// </summary>
        private PropertyAccessorBase<NodeIPAddressItem> GetNodeIPAddressPropertyAccessor()
        {
            return new SinglePropertyAccessor<NodeIPAddressItem>()
                .AddColumn("NodeID", nm => nm.NodeId)
                .AddColumn("IPAddress", nm => nm.IPAddress)
                .AddColumn("IPAddressN", nm => nm.IPAddressN)
                .AddColumn("InterfaceIndex", nm => nm.InterfaceIndex)
                .AddColumn("IPAddressType", nm => nm.IPAddressType)
                .AddColumn("SubnetMask", nm => nm.SubnetMask);
        }

        internal class Comparer : IEqualityComparer<NodeIPAddressItem>
        {
            public bool Equals(NodeIPAddressItem x, NodeIPAddressItem y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x is null || y is null)
                {
                    return false;
                }

                // IPAddressN is compared with SqlGuid.Equals. The nullable InterfaceIndex values
                // are equal when both are null or both hold the same number.
                return x.NodeId == y.NodeId && x.IPAddress == y.IPAddress && x.IPAddressN.Equals(y.IPAddressN) && x.IPAddressType == y.IPAddressType &&
                       x.InterfaceIndex == y.InterfaceIndex && x.SubnetMask == y.SubnetMask;
            }

            /// <summary>
            /// The hash uses only IPAddress, which fits Equals because equal items always share an
            /// address. Items with the same address but other differences land in the same bucket
            /// and are then told apart by Equals.
            /// </summary>
            public int GetHashCode(NodeIPAddressItem product)
            {
                if (product == null) return 0;

                return product.IPAddress != null ? product.IPAddress.GetHashCode() : 0;
            }
        }
    }
}

/*
 * Reads and writes monitored-node records in SQL Server, mapping rows of Nodes, NodesData,
 * NodesStatistics and NodesCustomProperties onto Node objects. Each public static method forwards
 * to one shared instance through the INodeDAL interface, and the explicit interface
 * implementations hold the actual SQL. Reading goes through FillNodeFromReader, which maps known
 * columns by name and can turn the remaining columns into custom properties. CreateNode then loads
 * the node settings and, from the IDs stored there, SNMPv3 or WMI credentials. InsertNode and
 * UpdateNode build parameterised batches that touch several tables in one round trip, and an
 * update that changes rows then runs the child-status reflow stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;

using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Strings;
using Resources = ValteMex.Orion.Core.Common.Strings.Resources;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using SnmpCredentials = ValteMex.Orion.Core.Common.Models.SnmpCredentials;
using SNMPVersion = ValteMex.Orion.Core.Common.Models.SNMPVersion;
using IPAddressHelper = ValteMex.Common.Net.IPAddressHelper;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Every operation exists twice: once as a public static entry point and once as an explicit
    /// INodeDAL implementation. Callers holding the interface reach the same code as callers of the
    /// statics, because the statics only forward to the shared instance.
    /// </summary>
    public class NodeDAL : DALs.INodeDAL
    {
        /// <summary>
        /// Typed as the interface so that the static methods can reach the explicitly implemented
        /// members. The class declares no instance fields, so the only state that threads share is
        /// in the static fields.
        /// </summary>
        private static readonly DALs.INodeDAL instance = new NodeDAL();
        private static readonly Log log = new Log();
        /// <summary>
        /// Accepts one or more word characters (letters, digits, underscore), dots and square
        /// brackets, and nothing else. For example, dbo.[Interfaces] and Interfaces.NodeID match. A
        /// value containing a space, comma, quote, semicolon or hyphen does not match.
        /// </summary>
        private static readonly Regex sqlIdentifierRegex = new Regex(@"^[\w\.\[\]]+$");

        #region GetNodeIdAndCaption

        /// <summary>
        /// The true flag turns any call to this overload into a compile error. Its body would
        /// forward to the three-argument overload with NodeID as the reference column.
        /// </summary>
        [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
        public static Dictionary<int, string> GetNodeIdAndCaption(List<int> limitationIDs, string referenceTable)
        {
            return GetNodeIdAndCaption(limitationIDs, referenceTable, "NodeID");
        }

        /// <summary>
        /// Gets NodeIds and Captions from the database
        /// </summary>
        /// <param name="limitationIDs">Limit result to these limitation IDs, empty or null will just return Node Caption</param>
        /// <returns>Dictionary with NodeID as key and corresponding Node Caption as value</returns>
        public static Dictionary<int, string> GetNodeIdAndCaption(List<int> limitationIDs)
        {
            return instance.GetNodeIdAndCaption(limitationIDs);
        }

        /// <summary>
        /// Gets NodeIds and Captions from the database
        /// </summary>
        /// <param name="limitationIDs">Limit result to these limitation IDs, empty or null will just return Node Caption</param>
        /// <param name="referenceTable">Table whose column referenceTableColumn references column "NodeID"</param>
        /// <returns>Dictionary with NodeID as key and corresponding Node Caption as value</returns>
        public static Dictionary<int, string> GetNodeIdAndCaption(List<int> limitationIDs, string referenceTable, string referenceTableColumn)
        {
            // Goes through the interface, where the three-argument implementation adds NodeID as
            // the NodesData column to match.
            return instance.GetNodeIdAndCaption(limitationIDs, referenceTable, referenceTableColumn);
        }

        /// <summary>
        /// Gets NodeIds and Captions from the database
        /// </summary>
        /// <param name="limitationIDs">Limit result to these limitation IDs, empty or null will just return Node Caption</param>
        /// <param name="referenceTable">Table joined with NodesData</param>
        /// <param name="baseTableColumn">Base table column name, by default "NodeID"</param>
        /// <param name="referenceTableColumn">Reference table column name</param>
        /// <returns>Dictionary with NodeID as key and corresponding Node Caption as value</returns>
        public static Dictionary<int, string> GetNodeIdAndCaption(List<int> limitationIDs, string referenceTable, string baseTableColumn, string referenceTableColumn)
        {
            return instance.GetNodeIdAndCaption(limitationIDs, referenceTable, baseTableColumn, referenceTableColumn);
        }

        /// <summary>
        /// Builds a map from NodeID to Caption by joining NodesData with NodesCustomProperties. The
        /// limitation IDs are handed to Limitation.LimitSQL, and the statement it returns is run as
        /// plain text. A node without a NodesCustomProperties row is left out by the join.
        /// </summary>
        Dictionary<int, string> DALs.INodeDAL.GetNodeIdAndCaption(List<int> limitationIDs)
        {
            var results = new Dictionary<int, string>();

            // Figure out the limitation clause
            string limitationSql =
                Limitation.LimitSQL(
                @"SELECT NodesData.NodeID, NodesData.Caption 
                FROM NodesData WITH (NOLOCK) 
                JOIN NodesCustomProperties WITH (NOLOCK) ON NodesData.NodeID = NodesCustomProperties.NodeID ", limitationIDs);

            // Both the command and the reader are disposed when the block exits, including when a
            // read throws.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(limitationSql))
            using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
            {
                // Ordinals are looked up once by column name before the loop, not once per row.
                int nodeIDColumn = reader.GetOrdinal("NodeID");
                int captionColumn = reader.GetOrdinal("Caption");
                while (reader.Read())
                {
                    // Dictionary.Add throws on a repeated key, so each NodeID must appear only
                    // once in the result. GetString also throws if a Caption is NULL.
                    results.Add(reader.GetInt32(nodeIDColumn), reader.GetString(captionColumn));
                }

                return results;
            }
        }

        /// <summary>
        /// Supplies NodeID as the NodesData column that is matched against referenceTableColumn.
        /// </summary>
        Dictionary<int, string> DALs.INodeDAL.GetNodeIdAndCaption(List<int> limitationIDs, string referenceTable, string referenceTableColumn)
        {
            return GetNodeIdAndCaption(limitationIDs, referenceTable, "NodeID", referenceTableColumn);
        }

        /// <summary>
        /// Works like the one-argument version, but also inner-joins referenceTable, so only nodes
        /// with at least one matching row there are returned. Identifiers cannot be SQL parameters,
        /// so the three names are written into the SQL text with string.Format, and each one first
        /// passes EnsureSqlIdentifier. DISTINCT collapses the repeated node rows that a one-to-many
        /// join produces, which keeps Dictionary.Add from meeting a duplicate NodeID. Example:
        /// referenceTable Interfaces with both columns NodeID gives NodesData.NodeID =
        /// Interfaces.NodeID.
        /// </summary>
        Dictionary<int, string> DALs.INodeDAL.GetNodeIdAndCaption(List<int> limitationIDs, string referenceTable, string baseTableColumn, string referenceTableColumn)
        {
            var results = new Dictionary<int, string>();

            // Figure out the limitation clause
            string limitationSql = Limitation.LimitSQL(string.Format(
                                                           @"SELECT DISTINCT NodesData.NodeID, NodesData.Caption 
                FROM NodesData as NodesData WITH(NOLOCK) INNER JOIN NodesCustomProperties as NodesCustomProperties WITH(NOLOCK) ON NodesCustomProperties.NodeID = NodesData.NodeID
                INNER JOIN {0} WITH(NOLOCK) ON NodesData.{1} = {0}.{2}", EnsureSqlIdentifier(referenceTable), EnsureSqlIdentifier(baseTableColumn), EnsureSqlIdentifier(referenceTableColumn)), limitationIDs);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(limitationSql))
            using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
            {
                int nodeIDColumn = reader.GetOrdinal("NodeID");
                int captionColumn = reader.GetOrdinal("Caption");
                while (reader.Read())
                {
                    results.Add(reader.GetInt32(nodeIDColumn), reader.GetString(captionColumn));
                }

                return results;
            }
        }

        /// <summary>
        /// Returns the identifier unchanged when it matches sqlIdentifierRegex, and throws
        /// ArgumentException naming the text when it does not. A null or empty value is not checked
        /// against the pattern and is returned as it is.
        /// </summary>
        private static string EnsureSqlIdentifier(string identifier)
        {
            if (!string.IsNullOrEmpty(identifier) && !sqlIdentifierRegex.IsMatch(identifier))
                throw new ArgumentException(string.Format("Invalid SQL identifier: {0}", identifier));

            return identifier;
        }

        #endregion GetNodeIdAndCaption

        #region Select

        /// <summary>
        /// Retrieve a node
        /// </summary>
        /// <param name="nodeId">Id of node to retrieve</param>
        /// <returns>Node corresponding to given nodeId</returns>
        public static Node GetNode(int nodeId)
        {
            return instance.GetNode(nodeId);
        }

        /// <summary>
        /// Selects the single row for nodeId with a parameterised query, and
        /// Collection.GetCollectionItem builds the Node through the CreateNode delegate. The two
        /// true flags are handed along as the delegate's flags. The flag-taking CreateNode
        /// overloads build a node only when more than one flag is present.
        /// </summary>
        Node DALs.INodeDAL.GetNode(int nodeId)
        {
            const string sql = "SELECT * FROM [dbo].[Nodes] AS n WITH(NOLOCK) WHERE n.NodeID=@NodeId";
            SqlParameter[] parms = { new SqlParameter("@NodeId", nodeId) };

            return Collection<int, Node>.GetCollectionItem<Nodes, bool>(new Collection<int, Node>.CreateElementWithParams<bool>(CreateNode), sql, parms, new bool[] { true, true });
        }

        public static IEnumerable<Node> GetNodes(int[] nodeIds)
        {
            return instance.GetNodes(nodeIds);
        }

        /// <summary>
        /// This is an iterator method, so nothing in it runs, not even the null check, until the
        /// caller starts enumerating. The ArgumentNullException therefore appears on the first
        /// MoveNext, not at the call. An empty array ends the sequence at once without touching the
        /// database.
        /// </summary>
        IEnumerable<Node> DALs.INodeDAL.GetNodes(int[] nodeIds)
        {
            if (nodeIds == null)
                throw new ArgumentNullException("nodeIds");
            if (nodeIds.Length == 0)
                yield break;

            // All IDs travel in one table-valued parameter, and the query joins on its Integer
            // column, so one round trip serves any number of IDs. An ID that matches no node
            // produces no row.
            SqlParameter intTableValuedParameter = DALs.Parameter.IntegerTableValuedParameterFactory.Instance.CreateParameter("@tvpNodeIds", nodeIds);
            string sql = "SELECT * FROM [dbo].[Nodes] AS n WITH(NOLOCK) JOIN @tvpNodeIds AS ids ON n.NodeID=ids.[Integer]";

            // The command and the reader stay open while the caller iterates. If the caller stops
            // early, for example after First(), disposing the enumerator runs these using blocks
            // and closes both.
            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.Add(intTableValuedParameter);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        // Each node is built by the private CreateNode. For every node that runs a
                        // node settings lookup, and possibly credential lookups, while this reader
                        // is still open.
                        Node node = CreateNode(reader);
                        yield return node;
                    }
                }
            }
        }

        /// <summary>
        /// Fills a node from a datareader, only custom properties
        /// </summary>
        /// <param name="reader">Datareader containing the node data</param>
        /// <param name="node">Node instance to fill</param>
        public static void FillNodeFromReaderProperties(IDataReader reader, Node node)
        {
            instance.FillNodeFromReaderProperties(reader, node);
        }

        /// <summary>
        /// Copies into node.CustomProperties, keyed by column name, only the columns that
        /// CustomPropertyMgr reports as custom for NodesCustomProperties. Every other column is
        /// logged at debug level. The raw reader value is stored, so a database NULL becomes
        /// DBNull.Value, not null, and an existing entry with the same name is overwritten.
        /// </summary>
        void DALs.INodeDAL.FillNodeFromReaderProperties(IDataReader reader, Node node)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var columnName = reader.GetName(i);

                if (CustomPropertyMgr.IsCustom("NodesCustomProperties", columnName))
                {
                    node.CustomProperties[columnName] = reader[i];
                }
                else
                    log.DebugFormat("Skipping Node property {0}, value {1}", columnName, reader[i]);
            }
        }

        /// <summary>
        /// Fills a node from a datareader
        /// </summary>
        /// <param name="reader">Datareader containing the node data</param>
        /// <param name="allowCustomProperties">If true, columns which are not recognized and are custom node properties are loaded as custom properties on the node</param>
        /// <param name="node">Node instance to fill</param>
        public static void FillNodeFromReader(IDataReader reader, bool allowCustomProperties, Node node)
        {
            instance.FillNodeFromReader(reader, allowCustomProperties, node);
        }

        /// <summary>
        /// Walks every column of the current row and assigns it by name, so the reader may hold any
        /// subset of columns in any order. Properties whose columns are absent keep whatever value
        /// the node already had. Columns that match no case fall through to the default branch.
        /// </summary>
        void DALs.INodeDAL.FillNodeFromReader(IDataReader reader, bool allowCustomProperties, Node node)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                byte snmpVersion;
                string columnName = reader.GetName(i);
                switch (columnName)
                {
                    // These columns are matched and dropped. Matching them keeps them out of the
                    // default branch, where they would be checked as custom properties or logged.
                    case "CMTS":
                    case "IP_Address_Type":
                    case "IPAddressGUID":
                    case "LastSystemUpTimePollUtc":
                        break;
                    case "NodeID":
                        node.Id = DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "Caption":
                        // Caption sets both Name and Caption to the same value.
                        node.Name = node.Caption = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "Vendor":
                        // An empty or null vendor is replaced by the unknown-vendor resource text.
                        // The text is read inside the scope that
                        // LocaleThreadState.EnsurePrimaryLocale opens, and that scope is disposed
                        // right after.
                        if (string.IsNullOrEmpty(DatabaseFunctions.GetString(reader, i)))
                        {
                            using (LocaleThreadState.EnsurePrimaryLocale())
                            {
                                node.Vendor = Resources.DISCOVERYPLUGIN_TMR001_Unknown_Vendor;
                            }
                        }
                        else
                            node.Vendor = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "IP_Address":
                        node.IpAddress = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "EngineID":
                        node.EngineID = DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "Community":
                        // Community and RWCommunity fill the community strings of the read-only
                        // and read-write credential objects. For SNMPv3 nodes, CreateNode may
                        // later replace those credential objects.
                        node.ReadOnlyCredentials.CommunityString = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "VendorIcon":
                        node.VendorIcon = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "GroupStatus":
                        node.GroupStatus = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "Allow64BitCounters":
                        node.Allow64BitCounters = DatabaseFunctions.GetBoolean(reader, i);
                        break;
                    case "DynamicIP":
                        node.DynamicIP = DatabaseFunctions.GetBoolean(reader, i);
                        break;
                    case "RediscoveryInterval":
                        node.RediscoveryInterval = DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "RWCommunity":
                        node.ReadWriteCredentials.CommunityString = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "DNS":
                        node.DNS = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "ObjectSubType":
                        node.ObjectSubType = DatabaseFunctions.GetString(reader, i);
                        // NodeSubType is derived from the text subtype. The two agree only when
                        // ObjectSubType arrives through this case.
                        node.NodeSubType = SNMPUtility.MapNodeSubType(node.ObjectSubType);
                        break;
                    case "SNMPVersion":
                        snmpVersion = DatabaseFunctions.GetByte(reader, i);
                        if (snmpVersion == 0)
                            break; // skip reading node with SNMPVersion == 0 and keep default SNMPVersion
                        // Any nonzero byte is cast straight to the enum, with no check that the
                        // enum names that value.
                        node.SNMPVersion = (SNMPVersion)snmpVersion;
                        break;
                    case "AgentPort":
                        uint parsedValue;
                        // The port is stored as text. A value that does not parse as an unsigned
                        // integer, such as an empty string or -1, leaves parsedValue at 0, and 0
                        // becomes the SNMP port.
                        uint.TryParse(DatabaseFunctions.GetString(reader, i), out parsedValue);
                        node.SNMPPort = parsedValue;
                        break;
                    case "StatCollection":
                        // StatCollection is stored in minutes and PollInterval in seconds. For
                        // example, a stored 10 gives a 10-minute statistics interval, while a
                        // stored 120 gives a 2-minute poll interval.
                        node.StatCollection = TimeSpan.FromMinutes(DatabaseFunctions.GetInt16(reader, i));
                        break;
                    case "PollInterval":
                        node.PollInterval = TimeSpan.FromSeconds(DatabaseFunctions.GetInt16(reader, i));
                        break;
                    case "UnManaged":
                        node.UnManaged = DatabaseFunctions.GetBoolean(reader, i);
                        break;
                    case "UnManageFrom":
                        node.UnManageFrom = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "UnManageUntil":
                        node.UnManageUntil = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "NextRediscovery":
                        node.NextRediscovery = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "NextPoll":
                        node.NextPoll = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "LastBoot":
                        node.LastBoot = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "SysObjectID":
                        node.SysObjectID = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "Description":
                        node.Description = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "Location":
                        node.Location = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "Contact":
                        node.Contact = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "IOSImage":
                        node.IOSImage = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "IOSVersion":
                        node.IOSVersion = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "StatusDescription":
                        node.StatusDescription = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "Status":
                        node.Status = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "CustomStatus":
                        node.CustomStatus = DatabaseFunctions.GetBoolean(reader, i);
                        break;
                    case "MachineType":
                        // Uses the same empty-value fallback as Vendor, with the unknown machine
                        // type text.
                        if (string.IsNullOrEmpty(DatabaseFunctions.GetString(reader, i)))
                        {
                            using (LocaleThreadState.EnsurePrimaryLocale())
                            {
                                node.MachineType = Resources.DISCOVERYPLUGIN_TMR002_Unknown_MachineType;
                            }
                        }
                        else
                            node.MachineType = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "IsServer":
                        node.IsServer = DatabaseFunctions.GetBoolean(reader, i);
                        break;
                    case "NodesData_Category":
                        // A NULL category leaves the nullable property null instead of being cast.
                        // A stored integer is cast to NodeCategory without a check that it names a
                        // member.
                        node.Category = reader.IsDBNull(i) ? null : (NodeCategory)DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "NodesData_CustomCategory":
                        node.CustomCategory = reader.IsDBNull(i) ? null : (NodeCategory)DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "SysName":
                        // Leading and trailing whitespace is removed from the system name, so "
                        // core-sw1 " becomes "core-sw1".
                        node.SysName = DatabaseFunctions.GetString(reader, i).Trim();
                        break;
                    case "SystemUpTime":
                        node.SystemUpTime = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "StatusLED":
                        node.StatusLED = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "ResponseTime":
                        node.ResponseTime = DatabaseFunctions.GetInt16(reader, i);
                        break;
                    case "PercentLoss":
                        node.PercentLoss = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "AvgResponseTime":
                        node.AvgResponseTime = DatabaseFunctions.GetInt16(reader, i);
                        break;
                    case "MinResponseTime":
                        node.MinResponseTime = DatabaseFunctions.GetInt16(reader, i);
                        break;
                    case "MaxResponseTime":
                        node.MaxResponseTime = DatabaseFunctions.GetInt16(reader, i);
                        break;
                    case "LastSync":
                        node.LastSync = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "Severity":
                        node.Severity = DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "SNMPV2Only":
                        node.SNMPV2Only = DatabaseFunctions.GetBoolean(reader, i);
                        break;
                    case "CPULoad":
                        node.CPULoad = DatabaseFunctions.GetInt16(reader, i);
                        break;
                    case "TotalMemory":
                        node.TotalMemory = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "MemoryUsed":
                        node.MemoryUsed = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "PercentMemoryUsed":
                        node.PercentMemoryUsed = DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "BufferNoMemThisHour":
                        node.BufferNoMemThisHour = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferNoMemToday":
                        node.BufferNoMemToday = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferSmMissThisHour":
                        node.BufferSmMissThisHour = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferSmMissToday":
                        node.BufferSmMissToday = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferMdMissThisHour":
                        node.BufferMdMissThisHour = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferMdMissToday":
                        node.BufferMdMissToday = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferBgMissThisHour":
                        node.BufferBgMissThisHour = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferBgMissToday":
                        node.BufferBgMissToday = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferLgMissThisHour":
                        node.BufferLgMissThisHour = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferLgMissToday":
                        node.BufferLgMissToday = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferHgMissThisHour":
                        node.BufferHgMissThisHour = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BufferHgMissToday":
                        node.BufferHgMissToday = DatabaseFunctions.GetFloat(reader, i);
                        break;
                    case "BlockUntil":
                        node.BlockUntil = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "CustomPollerLastStatisticsPoll":
                        node.CustomPollerLastStatisticsPoll = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "CustomPollerLastStatisticsPollSuccess":
                        node.CustomPollerLastStatisticsPollSuccess = DatabaseFunctions.GetDateTime(reader, i);
                        break;
                    case "External":
                        // The External column maps to UnPluggable, and InsertNode and UpdateNode
                        // write UnPluggable back to External.
                        node.UnPluggable = DatabaseFunctions.GetBoolean(reader, i);
                        break;
                    case "EntityType":
                        node.EntityType = DatabaseFunctions.GetString(reader, i);
                        break;
                    case "ChildStatus":
                        node.ChildStatus = DatabaseFunctions.GetInt32(reader, i);
                        break;
                    case "PolledStatus":
                        node.PolledStatus = DatabaseFunctions.GetInt32(reader, i);
                        break;
                    default:
                        // add column to CustomProperties
                        if (allowCustomProperties && CustomPropertyMgr.IsCustom("NodesCustomProperties", columnName))
                        {
                            // Custom columns are taken only when the caller allows them. The
                            // private CreateNode passes true, so node queries pick up custom
                            // properties from the same row.
                            node.CustomProperties[columnName] = reader[i];
                        }
                        else
                            log.DebugFormat("Skipping Node property {0}, value {1}", columnName, reader[i]);
                        break;
                }
            }
        }

        /// <summary>
        /// Parses the stored setting value as a credential ID, loads that SNMPv3 credential and
        /// converts it through CredentialHelper.GetSnmpEntry. Any failure is caught: a non-numeric
        /// ID (int.Parse throws FormatException), an ID outside the int range, or a lookup error.
        /// The failure is logged as a warning, and the method returns credentials built from a new,
        /// empty SnmpCredentialsV3 instead of passing the exception on.
        /// </summary>
        private SnmpCredentials GetSnmpv3Credentials(string credentialId)
        {
            var credManager = new CredentialManager();
            try
            {
                var cred = credManager.GetCredential<SnmpCredentialsV3>(int.Parse(credentialId));
                return SnmpCredentials.CreateSnmpCredentials(CredentialHelper.GetSnmpEntry(cred));
            }
            catch (Exception ex)
            {
                log.Warn(string.Format("Unable to load SNMPv3 credential for credId={0}", credentialId), ex);
                /* return default snmpv3 credential on error */
                var cred = new SnmpCredentialsV3();
                return SnmpCredentials.CreateSnmpCredentials(CredentialHelper.GetSnmpEntry(cred));
            }
        }

        /// <summary>
        /// Follows the same pattern for WMI: the setting value is the ID of a username/password
        /// credential, and its Username and Password are copied. On any failure the warning is
        /// logged and an empty WmiCredentials is returned.
        /// </summary>
        private WmiCredentials GetWmiCredentials(string credentialId)
        {
            var credManager = new CredentialManager();
            try
            {
                var cred = credManager.GetCredential<UsernamePasswordCredential>(int.Parse(credentialId));

                return new WmiCredentials()
                {
                    Password = cred.Password,
                    UserName = cred.Username
                };
            }
            catch (Exception ex)
            {
                log.Warn(string.Format("Unable to load Wmi credential for credId={0}", credentialId), ex);
                return new WmiCredentials();
            }
        }

        /// <summary>
        /// Creates a node from the given datareader
        /// </summary>
        /// <param name="reader">Datarader containing node data</param>
        /// <returns>Read node</returns>
        private Node CreateNode(IDataReader reader)
        {
            // The order matters. The settings lookup is keyed by the node's ID only after the row
            // has been copied, and the SNMP version read from the row decides which credential
            // branch runs below.
            var n = new Node();
            FillNodeFromReader(reader, true, n);
            n.PopulateNodeSettings(NodeSettingsDAL.GetNodeSettings(n.ID));

            // For SNMPv3 nodes, the RO and RW credential IDs stored in node settings replace the
            // community-based credentials read from the row. A missing setting leaves that
            // credential as it was read. Only non-SNMPv3 nodes look for a WMI credential, so an
            // SNMPv3 node that has a WMI setting gets no WMI credential here.
            if (n.SNMPVersion == SNMPVersion.SNMP3)
            {
                if (n.NodeSettings.ContainsKey(NodeSettingsNames.RoSnmpCredentialSettingName))
                {
                    n.ReadOnlyCredentials = GetSnmpv3Credentials(n.NodeSettings[NodeSettingsNames.RoSnmpCredentialSettingName]);
                }

                if (n.NodeSettings.ContainsKey(NodeSettingsNames.RwSnmpCredentialSettingName))
                {
                    n.ReadWriteCredentials = GetSnmpv3Credentials(n.NodeSettings[NodeSettingsNames.RwSnmpCredentialSettingName]);
                }
            }
            else if (n.NodeSettings.ContainsKey(NodeSettingsNames.WmiCredentialSettingName))
            {
                n.WmiCredential = GetWmiCredentials(n.NodeSettings[NodeSettingsNames.WmiCredentialSettingName]);
            }

            return n;
        }

        public static Node CreateNode(IDataReader reader, params bool[] getObjects)
        {
            return instance.CreateNode(reader, getObjects);
        }

        /// <summary>
        /// Builds a node only when more than one flag is passed. With zero or one flag it returns
        /// null without reading the row: CreateNode(reader, true) gives null, while
        /// CreateNode(reader, true, true) gives a node. The flag values themselves are never
        /// inspected.
        /// </summary>
        Node DALs.INodeDAL.CreateNode(IDataReader reader, params bool[] getObjects)
        {
            if (getObjects.Length > 1)
            {
                return CreateNode(reader);
            }
            return null;
        }

        #endregion Select

        #region Insert

        /// <summary>
        /// Static, so every thread in the process that inserts through this class waits on the same
        /// monitor around the insert batch.
        /// </summary>
        private static object insertNodeLock = new object();

        public static Node InsertNode(Node node, bool allowDuplicates = false)
        {
            return instance.InsertNode(node, allowDuplicates);
        }

        /// <summary>
        /// Fills in defaults on the node, binds every column as a parameter and runs one batch that
        /// inserts into NodesData, NodesStatistics and NodesCustomProperties. On success the new ID
        /// is stored in node.Id. If the duplicate check finds an existing node, or the batch
        /// returns no positive ID, the node comes back with its ID untouched. The returned Node is
        /// the object produced by DALHelper.Initialize.
        /// </summary>
        Node DALs.INodeDAL.InsertNode(Node node, bool allowDuplicates = false)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("InsertNode {0}", node);

            // The column list and the VALUES list must stay in the same order. Every @name here
            // needs a matching parameter added below, or SQL Server rejects the batch for an
            // undeclared variable.
            const string queryBase =
                @"    
        INSERT INTO [NodesData]
        ([ObjectSubType]
        ,[IP_Address]
		,[IPAddressGUID]
		,[IP_Address_Type]
        ,[DynamicIP]
        ,[UnManaged]
        ,[UnManageFrom]
        ,[UnManageUntil]
        ,[Caption]
        ,[DNS]
        ,[Community]
        ,[RWCommunity]
        ,[Vendor]
        ,[SysObjectID]
        ,[Description]
        ,[Location]
        ,[Contact]
        ,[RediscoveryInterval]
        ,[PollInterval]
        ,[VendorIcon]
        ,[IOSImage]
        ,[IOSVersion]
        ,[GroupStatus]
        ,[StatusDescription]
        ,[Status]
        ,[CustomStatus]
        ,[StatusLED]
        ,[EngineID]
        ,[MachineType]
        ,[Severity]
        ,[StatCollection]
        ,[Allow64BitCounters]
        ,[SNMPV2Only]
        ,[AgentPort]
        ,[SNMPVersion]
        ,[TotalMemory]
        ,[SysName]
        ,[External]	
        ,[ChildStatus]
        ,[PolledStatus]
		,[EntityType]
        ,[IsServer]
        ,[CustomCategory]
        ,[Category]
        )
    VALUES
        (@ObjectSubType
        ,@IP_Address
		,@IPAddressGUID
		,@IP_Address_Type
        ,@DynamicIP
        ,@UnManaged
        ,@UnManageFrom
        ,@UnManageUntil
        ,@Caption
        ,@DNS
        ,@Community
        ,@RWCommunity
        ,@Vendor
        ,@SysObjectID
        ,@Description
        ,@Location
        ,@Contact
        ,@RediscoveryInterval
        ,@PollInterval
        ,@VendorIcon
        ,@IOSImage
        ,@IOSVersion
        ,@GroupStatus
        ,@StatusDescription
        ,@Status
        ,@CustomStatus
		,@StatusLED
        ,@EngineID
        ,@MachineType
        ,@Severity
        ,@StatCollection
        ,@Allow64BitCounters
        ,@SNMPV2Only
        ,@AgentPort
        ,@SNMPVersion
        ,@TotalMemory
        ,@SysName
        ,@External
        ,@ChildStatus
        ,@PolledStatus
		,@EntityType
        ,@IsServer
        ,@CustomCategory
        ,@Category);";

            // Refers to @new_node_id, which is declared in the wrapping batch, so this fragment
            // only works once it is formatted into one of the batches below.
            const string statisticsQuery =
                @"
        INSERT INTO [NodesStatistics] 
        ([NodeID]
        ,[LastBoot]
        ,[SystemUpTime]
        ,[ResponseTime]
        ,[PercentLoss]
        ,[AvgResponseTime]
        ,[MinResponseTime]
        ,[MaxResponseTime]
        ,[NextPoll]
        ,[NextRediscovery]
        ,[CPULoad]
        ,[MemoryUsed]
        ,[PercentMemoryUsed]
        ,[BufferNoMemThisHour]
        ,[BufferNoMemToday]
        ,[BufferSmMissThisHour]
        ,[BufferSmMissToday]
        ,[BufferMdMissThisHour]
        ,[BufferMdMissToday]
        ,[BufferBgMissThisHour]
        ,[BufferBgMissToday]
        ,[BufferLgMissThisHour]
        ,[BufferLgMissToday]
        ,[BufferHgMissThisHour]
        ,[BufferHgMissToday]
        ) VALUES
        (@new_node_id
        ,@LastBoot
        ,@SystemUpTime
        ,@ResponseTime
        ,@PercentLoss
        ,@AvgResponseTime
        ,@MinResponseTime
        ,@MaxResponseTime
        ,@NextPoll
        ,@NextRediscovery
        ,@CPULoad
        ,@MemoryUsed
        ,@PercentMemoryUsed
        ,@BufferNoMemThisHour
        ,@BufferNoMemToday
        ,@BufferSmMissThisHour
        ,@BufferSmMissToday
        ,@BufferMdMissThisHour
        ,@BufferMdMissToday
        ,@BufferBgMissThisHour
        ,@BufferBgMissToday
        ,@BufferLgMissThisHour
        ,@BufferLgMissToday
        ,@BufferHgMissThisHour
        ,@BufferHgMissToday);";
            // Creates an empty custom-properties row for the new node. GetNodeIdAndCaption joins
            // on NodesCustomProperties, so a node needs this row to appear there.
            const string customPropertiesQuery = @"
        INSERT INTO [NodesCustomProperties] ([NodeID]) VALUES (@new_node_id);";

            // Skips the insert and selects -1 when NodesData already holds a row with the same
            // EngineID and IP_Address. The exception is when the new or the existing ObjectSubType
            // equals the name of NodeSubType.Agent, which is formatted in as {3}. Scope_Identity
            // is read right after the NodesData insert, before the other two inserts, so it
            // returns the new NodesData identity. Example: an existing SNMP node on engine 1 makes
            // a second ICMP insert for the same engine and address return -1, while an Agent
            // insert for that pair goes ahead.
            string insertQuery = string.Format(@"
IF NOT EXISTS (SELECT * FROM [NodesData] WHERE EngineID = @EngineID AND IP_Address = @IP_Address AND @ObjectSubType <> '{3}' AND [ObjectSubType] <> '{3}')
BEGIN 
    {0}
    declare @new_node_id int;
    select @new_node_id = Scope_Identity();
    {1}
    {2}
    SELECT @new_node_id;
END
ELSE
BEGIN
    SELECT -1;
END
", queryBase, statisticsQuery, customPropertiesQuery, NodeSubType.Agent);

            // Runs the same three inserts with no existence check. This text is used when
            // allowDuplicates is true.
            string insertQueryWithDuplicationCheck = string.Format(@"
BEGIN 
    {0}
    declare @new_node_id int;
    select @new_node_id = Scope_Identity();
    {1}
    {2}
    SELECT @new_node_id;
END
", queryBase, statisticsQuery, customPropertiesQuery);

            int nodeId = -1;

            // This only logs. The insert still goes ahead with the checking batch, and that check
            // ignores the duplicate test whenever ObjectSubType equals the Agent name.
            if (node.NodeSubType == NodeSubType.Agent && !allowDuplicates)
            {
                log.Error("Requested operation InsertNode for subtype 'Agent' with IP address de-duplication turned ON. This is invalid request as for agents is de-duplication always off");
            }

            var command = SqlHelper.GetTextCommand(allowDuplicates ? insertQueryWithDuplicationCheck : insertQuery);

            var dalHelper = new DALHelper<Node> { };
            // Everything after this line works on the object that Initialize returns, and that
            // object is what the method returns.
            node = dalHelper.Initialize(node);

            // The empty MachineType and Vendor defaults use the same resource texts that
            // FillNodeFromReader substitutes when reading, each read inside the primary-locale
            // scope.
            if (String.IsNullOrEmpty(node.MachineType))
            {
                using (LocaleThreadState.EnsurePrimaryLocale())
                {
                    node.MachineType = Resources.DISCOVERYPLUGIN_TMR002_Unknown_MachineType;
                }
            }

            // Category is recalculated from SysObjectID, MachineType, Description and Vendor
            // unless the node is already a server with a category, and IsServer is then set from
            // the result. For example, IsServer false with Category Server set is still
            // recalculated, while IsServer true with a category keeps both. This runs before the
            // Vendor default below, so an empty Vendor reaches GetNodeCategory empty.
            if (!(node.IsServer && node.Category.HasValue))
            {
                node.Category = NodeDetailHelper.GetNodeCategory(node.SysObjectID, node.MachineType, node.Description, node.Vendor);
                node.IsServer = (node.Category == NodeCategory.Server);
            }

            if (String.IsNullOrEmpty(node.VendorIcon))
                node.VendorIcon = "Unknown.gif";

            if (String.IsNullOrEmpty(node.Vendor))
            {
                using (LocaleThreadState.EnsurePrimaryLocale())
                {
                    node.Vendor = Resources.DISCOVERYPLUGIN_TMR001_Unknown_Vendor;
                }
            }

            // Only SNMP and Agent nodes store their read-only community. Every other subtype
            // stores an empty string.
            if (node.NodeSubType == NodeSubType.SNMP || node.NodeSubType == NodeSubType.Agent)
                command.Parameters.Add("@Community", SqlDbType.NVarChar).Value = node.ReadOnlyCredentials.CommunityString;
            else
                command.Parameters.Add("@Community", SqlDbType.NVarChar).Value = string.Empty;

            // SNMP and WMI nodes keep their system object ID, description and location. ICMP,
            // Agent and any other subtype store empty strings.
            if (node.NodeSubType == NodeSubType.SNMP || node.NodeSubType == NodeSubType.WMI)
            {
                command.Parameters.Add("@SysObjectID", SqlDbType.NVarChar).Value = node.SysObjectID;
                command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = node.Description;
                command.Parameters.Add("@Location", SqlDbType.NVarChar).Value = node.Location;
            }
            else
            {
                command.Parameters.Add("@SysObjectID", SqlDbType.NVarChar).Value = string.Empty;
                command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = string.Empty;
                command.Parameters.Add("@Location", SqlDbType.NVarChar).Value = string.Empty;
            }

            // A null SysName, or a node of subtype ICMP or None, stores an empty string instead.
            if (node.SysName != null && node.NodeSubType != NodeSubType.ICMP && node.NodeSubType != NodeSubType.None)
                command.Parameters.Add("SysName", SqlDbType.NVarChar, 255).Value = node.SysName;
            else
                command.Parameters.Add("SysName", SqlDbType.NVarChar, 255).Value = string.Empty;

            command.Parameters.Add("@IsServer", SqlDbType.Bit).Value = node.IsServer;
            // A missing category or custom category is sent as DBNull.Value, so the column gets
            // NULL.
            command.Parameters.Add("@Category", SqlDbType.Int).Value = node.Category.HasValue ? (int)node.Category.Value : DBNull.Value;
            command.Parameters.Add("@CustomCategory", SqlDbType.Int).Value = node.CustomCategory.HasValue ? (int)node.CustomCategory.Value : DBNull.Value;

            command.Parameters.Add("@Vendor", SqlDbType.NVarChar).Value = node.Vendor;
            command.Parameters.Add("@DNS", SqlDbType.NVarChar).Value = node.DNS;
            command.Parameters.Add("@External", SqlDbType.Bit).Value = node.UnPluggable;

            command.Parameters.Add("@ObjectSubType", SqlDbType.NVarChar).Value = node.ObjectSubType;
            command.Parameters.Add("@IP_Address", SqlDbType.NVarChar).Value = IPAddressHelper.ToStringIp(node.IpAddress);
            command.Parameters.Add("@IPAddressGUID", SqlDbType.UniqueIdentifier).Value = node.IPAddressGUID;
            // Only the IPv6 address family is labelled IPv6. Any other family, including an unset
            // one, is written as IPv4.
            command.Parameters.Add("@IP_Address_Type", SqlDbType.NVarChar).Value = (node.IpAddressType == AddressFamily.InterNetworkV6) ? "IPv6" : "IPv4";
            command.Parameters.Add("@DynamicIP", SqlDbType.Bit).Value = node.DynamicIP;
            command.Parameters.Add("@UnManaged", SqlDbType.Bit).Value = node.UnManaged;

            // SQL datetime cannot hold DateTime.MinValue, so here an unset UnManageFrom or
            // UnManageUntil is written as a fixed early date constant. UpdateNode writes DBNull
            // for the same case.
            if (node.UnManageFrom == DateTime.MinValue)
            {
                command.Parameters.Add("@UnManageFrom", SqlDbType.DateTime).Value = new DateTime(1899, 12, 30);
            }
            else
            {
                command.Parameters.Add("@UnManageFrom", SqlDbType.DateTime).Value = node.UnManageFrom;
            }
            if (node.UnManageUntil == DateTime.MinValue)
            {
                command.Parameters.Add("@UnManageUntil", SqlDbType.DateTime).Value = new DateTime(1899, 12, 30);
            }
            else
            {
                command.Parameters.Add("@UnManageUntil", SqlDbType.DateTime).Value = node.UnManageUntil;
            }

            command.Parameters.Add("@Caption", SqlDbType.NVarChar).Value = node.Caption;
            command.Parameters.Add("@RWCommunity", SqlDbType.NVarChar).Value = node.ReadWriteCredentials.CommunityString;

            if (node.LastBoot == DateTime.MinValue)  // smalldatetime parameter won't accept DateTime.MinValue or anything < 1/1/1900
                command.Parameters.Add("@LastBoot", SqlDbType.SmallDateTime).Value = DBNull.Value;
            else
                command.Parameters.Add("@LastBoot", SqlDbType.SmallDateTime).Value = node.LastBoot;

            command.Parameters.Add("@SystemUpTime", SqlDbType.Real).Value = node.SystemUpTime;
            command.Parameters.Add("@Contact", SqlDbType.NVarChar).Value = node.Contact;
            command.Parameters.Add("@RediscoveryInterval", SqlDbType.Int).Value = node.RediscoveryInterval;
            // Intervals are converted back to the stored units, the reverse of FillNodeFromReader:
            // a 150-second poll interval is sent as 150, and a 10-minute StatCollection as 10.
            // Convert.ToInt32 rounds halves to even, so 90.5 seconds becomes 90. Values above
            // 32767 do not fit the SmallInt type.
            command.Parameters.Add("@PollInterval", SqlDbType.SmallInt).Value = Convert.ToInt32(node.PollInterval.TotalSeconds);
            // Char parameters of size 20 are fixed-width text, so shorter values are padded with
            // spaces when stored in char columns.
            command.Parameters.Add("@VendorIcon", SqlDbType.Char, 20).Value = node.VendorIcon;
            command.Parameters.Add("@IOSImage", SqlDbType.NVarChar).Value = node.IOSImage;
            command.Parameters.Add("@IOSVersion", SqlDbType.NVarChar).Value = node.IOSVersion;

            command.Parameters.Add("@GroupStatus", SqlDbType.Char, 20).Value = node.GroupStatus;
            command.Parameters.Add("@StatusDescription", SqlDbType.NVarChar).Value = node.StatusDescription;
            command.Parameters.Add("@Status", SqlDbType.Char, 20).Value = node.Status;
            command.Parameters.Add("@CustomStatus", SqlDbType.Char, 20).Value = node.CustomStatus;
            command.Parameters.Add("@StatusLED", SqlDbType.Char, 20).Value = node.StatusLED;

            command.Parameters.Add("ResponseTime", SqlDbType.SmallInt).Value = node.ResponseTime;
            command.Parameters.Add("PercentLoss", SqlDbType.Real).Value = node.PercentLoss;
            command.Parameters.Add("AvgResponseTime", SqlDbType.SmallInt).Value = node.AvgResponseTime;
            command.Parameters.Add("MinResponseTime", SqlDbType.SmallInt).Value = node.MinResponseTime;
            command.Parameters.Add("MaxResponseTime", SqlDbType.SmallInt).Value = node.MaxResponseTime;

            // An unset NextPoll or NextRediscovery becomes NULL in NodesStatistics, matching the
            // LastBoot handling above.
            if (node.NextPoll == DateTime.MinValue)
                command.Parameters.Add("NextPoll", SqlDbType.DateTime).Value = DBNull.Value;
            else
                command.Parameters.Add("NextPoll", SqlDbType.DateTime).Value = node.NextPoll;

            command.Parameters.Add("EngineID", SqlDbType.Int).Value = node.EngineID;
            command.Parameters.Add("MachineType", SqlDbType.NVarChar).Value = node.MachineType;
            command.Parameters.Add("Severity", SqlDbType.Int).Value = node.Severity;

            if (node.NextRediscovery == DateTime.MinValue)
                command.Parameters.Add("NextRediscovery", SqlDbType.DateTime).Value = DBNull.Value;
            else
                command.Parameters.Add("NextRediscovery", SqlDbType.DateTime).Value = node.NextRediscovery;

            command.Parameters.Add("StatCollection", SqlDbType.SmallInt).Value = Convert.ToInt32(node.StatCollection.TotalMinutes);
            command.Parameters.Add("Allow64BitCounters", SqlDbType.Bit).Value = node.Allow64BitCounters;
            command.Parameters.Add("SNMPV2Only", SqlDbType.Bit).Value = node.SNMPV2Only;
            // SNMPPort is a uint but AgentPort is sent as text, which matches the text parse in
            // FillNodeFromReader.
            command.Parameters.Add("AgentPort", SqlDbType.NVarChar).Value = node.SNMPPort;
            // The SNMP version enum goes out as a TinyInt, mirroring the GetByte read.
            command.Parameters.Add("SNMPVersion", SqlDbType.TinyInt).Value = node.SNMPVersion;

            command.Parameters.Add("CPULoad", SqlDbType.SmallInt).Value = node.CPULoad;
            command.Parameters.Add("TotalMemory", SqlDbType.Real).Value = node.TotalMemory;
            command.Parameters.Add("MemoryUsed", SqlDbType.Real).Value = node.MemoryUsed;
            command.Parameters.Add("PercentMemoryUsed", SqlDbType.Int).Value = node.PercentMemoryUsed;
            command.Parameters.Add("BufferNoMemThisHour", SqlDbType.Real).Value = node.BufferNoMemThisHour;
            command.Parameters.Add("BufferNoMemToday", SqlDbType.Real).Value = node.BufferNoMemToday;
            command.Parameters.Add("BufferSmMissThisHour", SqlDbType.Real).Value = node.BufferSmMissThisHour;
            command.Parameters.Add("BufferSmMissToday", SqlDbType.Real).Value = node.BufferSmMissToday;
            command.Parameters.Add("BufferMdMissThisHour", SqlDbType.Real).Value = node.BufferMdMissThisHour;
            command.Parameters.Add("BufferMdMissToday", SqlDbType.Real).Value = node.BufferMdMissToday;
            command.Parameters.Add("BufferBgMissThisHour", SqlDbType.Real).Value = node.BufferBgMissThisHour;
            command.Parameters.Add("BufferBgMissToday", SqlDbType.Real).Value = node.BufferBgMissToday;
            command.Parameters.Add("BufferLgMissThisHour", SqlDbType.Real).Value = node.BufferLgMissThisHour;
            command.Parameters.Add("BufferLgMissToday", SqlDbType.Real).Value = node.BufferLgMissToday;
            command.Parameters.Add("BufferHgMissThisHour", SqlDbType.Real).Value = node.BufferHgMissThisHour;
            command.Parameters.Add("BufferHgMissToday", SqlDbType.Real).Value = node.BufferHgMissToday;
            // An empty or null EntityType is stored as Orion.Nodes.
            command.Parameters.Add("EntityType", SqlDbType.NVarChar).Value = String.IsNullOrEmpty(node.EntityType) ? "Orion.Nodes" : node.EntityType;
            command.Parameters.Add("ChildStatus", SqlDbType.Int).Value = node.ChildStatus;
            command.Parameters.Add("PolledStatus", SqlDbType.Int).Value = node.PolledStatus;

            // Problem with snmp reporting that nodes are being created
            // This function is not completely thread safe without a lock.
            // If called by multiple threads it ends up creating multiple 
            // nodes with identical names and information.
            // Do not perform quick discovery over SNMP v3 to multiple nodes concurrently without this lock
            log.DebugFormat("Inserting node. Locking thread. EngineID: {0}, IP: {1}", node.EngineID, node.IpAddress);
            lock (insertNodeLock)
            {
                log.DebugFormat("Inserting node. Thread locked, executing SQL. EngineID: {0}, IP: {1}", node.EngineID, node.IpAddress);
                // Convert.ToInt32 of a null scalar gives 0, so a batch that returns nothing is
                // handled by the check below just like the -1 duplicate result.
                nodeId = Convert.ToInt32(SqlHelper.ExecuteScalar(command));
                log.DebugFormat("Node inserted with ID: {0}. EngineID: {1}, IP: {2}", nodeId, node.EngineID, node.IpAddress);
            }

            // Zero or negative means no row was created. The caller can only tell from the node's
            // ID, which keeps the value it had before the call.
            if (nodeId <= 0)
            {
                return node;
            }

            node.Id = nodeId;

            return node;
        }

        #endregion Insert

        #region Update

        public static int UpdateNode(Node node)
        {
            return instance.UpdateNode(node);
        }

        int DALs.INodeDAL.UpdateNode(Node node)
        {
            // The one-argument form always performs a full update.
            return UpdateNode(node, true);
        }

        public static int UpdateNode(Node node, bool fullUpdate)
        {
            return instance.UpdateNode(node, fullUpdate);
        }

        /// <summary>
        /// Builds a two-statement batch that updates NodesData and NodesStatistics for the node's
        /// ID. With fullUpdate false, statistics get only LastBoot, SystemUpTime, NextPoll and
        /// NextRediscovery, and TotalMemory is left out of NodesData. With fullUpdate true, every
        /// polled statistic is written as well. The fullUpdate checks that extend the SQL text must
        /// agree with the later fullUpdate check that adds parameters, because a placeholder
        /// without a parameter fails the batch.
        /// </summary>
        int DALs.INodeDAL.UpdateNode(Node node, bool fullUpdate)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("UpdateNode {0}", node);

            string query = @"
UPDATE [NodesData]
   SET [ObjectSubType] = @ObjectSubType
      ,[IP_Address] = @IP_Address
	  ,[IPAddressGUID] = @IPAddressGUID
      ,[IP_Address_Type] = @IP_Address_Type
      ,[DynamicIP] = @DynamicIP
      ,[UnManaged] = @UnManaged
      ,[UnManageFrom] = @UnManageFrom
      ,[UnManageUntil] = @UnManageUntil
      ,[Caption] = @Caption
      ,[DNS] = @DNS
      ,[Community] = @Community
      ,[RWCommunity] = @RWCommunity
	  ,[SysName] = @SysName
      ,[Vendor] = @Vendor
      ,[SysObjectID] = @SysObjectID
      ,[Description] = @Description
      ,[Location] = @Location
      ,[Contact] = @Contact
      ,[RediscoveryInterval] = @RediscoveryInterval
      ,[PollInterval] = @PollInterval
      ,[VendorIcon] = @VendorIcon
      ,[IOSImage] = @IOSImage
      ,[IOSVersion] = @IOSVersion                        
      ,[EngineID] = @EngineID
      ,[MachineType] = @MachineType
      ,[Severity] = @Severity
      ,[StatCollection] = @StatCollection
      ,[Allow64BitCounters] = @Allow64BitCounters
      ,[SNMPV2Only] = @SNMPV2Only
      ,[AgentPort] = @AgentPort
      ,[SNMPVersion] = @SNMPVersion      
	  ,[External] = @External
      ,[GroupStatus] = @GroupStatus
      ,[StatusDescription] = @StatusDescription
      ,[Status] = @Status
      ,[PolledStatus] = @PolledStatus
      ,[CustomStatus] = @CustomStatus
      ,[IsServer] = @IsServer
      ,[Category] = @Category
      ,[CustomCategory] = @CustomCategory
";

            if (fullUpdate)
            {
                const string fullUpdateQuery = @"
      ,[TotalMemory] = @TotalMemory
";
                query += fullUpdateQuery;
            }

            // Both statements filter on the same @NodeID, so a node missing from one table still
            // has its row in the other table updated.
            query += @" WHERE [NodeID] = @NodeID;

UPDATE [NodesStatistics]
   SET [LastBoot] = @LastBoot
      ,[SystemUpTime] = @SystemUpTime
      ,[NextPoll] = @NextPoll
      ,[NextRediscovery] = @NextRediscovery
";

            if (fullUpdate)
            {
                const string fullStatisticsUpdateQuery = @",[ResponseTime] = @ResponseTime
      ,[PercentLoss] = @PercentLoss
      ,[AvgResponseTime] = @AvgResponseTime
      ,[MinResponseTime] = @MinResponseTime
      ,[MaxResponseTime] = @MaxResponseTime
      ,[CPULoad] = @CPULoad
      ,[MemoryUsed] = @MemoryUsed
      ,[PercentMemoryUsed] = @PercentMemoryUsed
      ,[BufferNoMemThisHour] = @BufferNoMemThisHour
      ,[BufferNoMemToday] = @BufferNoMemToday
      ,[BufferSmMissThisHour] = @BufferSmMissThisHour
      ,[BufferSmMissToday] = @BufferSmMissToday
      ,[BufferMdMissThisHour] = @BufferMdMissThisHour
      ,[BufferMdMissToday] = @BufferMdMissToday
      ,[BufferBgMissThisHour] = @BufferBgMissThisHour
      ,[BufferBgMissToday] = @BufferBgMissToday
      ,[BufferLgMissThisHour] = @BufferLgMissThisHour
      ,[BufferLgMissToday] = @BufferLgMissToday
      ,[BufferHgMissThisHour] = @BufferHgMissThisHour
      ,[BufferHgMissToday] = @BufferHgMissToday
";
                query += fullStatisticsUpdateQuery;
            }

            query += " WHERE [NodeID] = @NodeID;\r\n";

            SqlCommand command = SqlHelper.GetTextCommand(query);

            var dalHelper = new DALHelper<Node> { };
            // As in InsertNode, the rest of the method works on the object that Initialize
            // returns.
            node = dalHelper.Initialize(node);

            command.Parameters.Add("@NodeID", SqlDbType.Int).Value = node.ID;
            command.Parameters.Add("@ObjectSubType", SqlDbType.NVarChar).Value = node.ObjectSubType;
            command.Parameters.Add("@IP_Address", SqlDbType.NVarChar).Value = IPAddressHelper.ToStringIp(node.IpAddress);
            command.Parameters.Add("@IPAddressGUID", SqlDbType.UniqueIdentifier).Value = node.IPAddressGUID;
            command.Parameters.Add("@IP_Address_Type", SqlDbType.NVarChar).Value = (node.IpAddressType == AddressFamily.InterNetworkV6) ? "IPv6" : "IPv4";
            command.Parameters.Add("@DynamicIP", SqlDbType.Bit).Value = node.DynamicIP;
            command.Parameters.Add("@UnManaged", SqlDbType.Bit).Value = node.UnManaged;
            command.Parameters.Add("@External", SqlDbType.Bit).Value = node.UnPluggable;

            // nullable SQL DateTime parameters
            if (node.UnManageFrom == DateTime.MinValue)
            {
                command.Parameters.Add("@UnManageFrom", SqlDbType.DateTime).Value = DBNull.Value;
            }
            else
            {
                command.Parameters.Add("@UnManageFrom", SqlDbType.DateTime).Value = node.UnManageFrom;
            }
            if (node.UnManageUntil == DateTime.MinValue)
            {
                command.Parameters.Add("@UnManageUntil", SqlDbType.DateTime).Value = DBNull.Value;
            }
            else
            {
                command.Parameters.Add("@UnManageUntil", SqlDbType.DateTime).Value = node.UnManageUntil;
            }

            // Caption falls back from Name to SysName to IpAddress, and the chosen value is also
            // stored back into node.Name. For example, with Name and SysName both empty, the IP
            // text is sent as Caption. InsertNode instead sends node.Caption unchanged.
            if (String.IsNullOrEmpty(node.Name))
            {
                node.Name = node.SysName;
                if (String.IsNullOrEmpty(node.Name))
                    node.Name = node.IpAddress;
            }

            command.Parameters.Add("@Caption", SqlDbType.NVarChar).Value = node.Name;
            command.Parameters.Add("@DNS", SqlDbType.NVarChar).Value = node.DNS;
            // Unlike InsertNode, the communities, SysName, SysObjectID, Description and Location
            // are written whatever the node subtype, and a null value is not replaced by an empty
            // string.
            command.Parameters.Add("@Community", SqlDbType.NVarChar).Value = node.ReadOnlyCredentials.CommunityString;
            command.Parameters.Add("@RWCommunity", SqlDbType.NVarChar).Value = node.ReadWriteCredentials.CommunityString;
            command.Parameters.Add("SysName", SqlDbType.NVarChar, 255).Value = node.SysName;
            command.Parameters.Add("@Vendor", SqlDbType.NVarChar).Value = node.Vendor;
            command.Parameters.Add("@IsServer", SqlDbType.Bit).Value = node.IsServer;
            command.Parameters.Add("@Category", SqlDbType.Int).Value = node.Category.HasValue ? (int)node.Category.Value : DBNull.Value;
            command.Parameters.Add("@CustomCategory", SqlDbType.Int).Value = node.CustomCategory.HasValue ? (int)node.CustomCategory.Value : DBNull.Value;

            // smalldatetime parameter won't accept DateTime.MinValue or anything < 1/1/1900
            if (node.LastBoot == DateTime.MinValue)
                command.Parameters.Add("@LastBoot", SqlDbType.SmallDateTime).Value = DBNull.Value;
            else
                command.Parameters.Add("@LastBoot", SqlDbType.SmallDateTime).Value = node.LastBoot;

            command.Parameters.Add("@SystemUpTime", SqlDbType.Real).Value = node.SystemUpTime;
            command.Parameters.Add("@SysObjectID", SqlDbType.NVarChar).Value = node.SysObjectID;
            command.Parameters.Add("@Description", SqlDbType.NVarChar).Value = node.Description;
            command.Parameters.Add("@Location", SqlDbType.NVarChar).Value = node.Location;
            command.Parameters.Add("@Contact", SqlDbType.NVarChar).Value = node.Contact;
            command.Parameters.Add("@RediscoveryInterval", SqlDbType.Int).Value = node.RediscoveryInterval;
            command.Parameters.Add("@PollInterval", SqlDbType.SmallInt).Value = Convert.ToInt32(node.PollInterval.TotalSeconds);
            command.Parameters.Add("@VendorIcon", SqlDbType.Char, 20).Value = node.VendorIcon;
            command.Parameters.Add("@IOSImage", SqlDbType.NVarChar).Value = node.IOSImage;
            command.Parameters.Add("@IOSVersion", SqlDbType.NVarChar).Value = node.IOSVersion;

            if (node.NextPoll == DateTime.MinValue)
                command.Parameters.Add("NextPoll", SqlDbType.DateTime).Value = DBNull.Value;
            else
                command.Parameters.Add("NextPoll", SqlDbType.DateTime).Value = node.NextPoll;

            command.Parameters.Add("EngineID", SqlDbType.Int).Value = node.EngineID;
            command.Parameters.Add("MachineType", SqlDbType.NVarChar).Value = node.MachineType;
            command.Parameters.Add("Severity", SqlDbType.Int).Value = node.Severity;

            if (node.NextRediscovery == DateTime.MinValue)
                command.Parameters.Add("NextRediscovery", SqlDbType.DateTime).Value = DBNull.Value;
            else
                command.Parameters.Add("NextRediscovery", SqlDbType.DateTime).Value = node.NextRediscovery;

            command.Parameters.Add("@GroupStatus", SqlDbType.Char, 40).Value = node.GroupStatus;
            command.Parameters.Add("@StatusDescription", SqlDbType.NVarChar).Value = node.StatusDescription;
            command.Parameters.Add("@Status", SqlDbType.Char, 20).Value = node.Status;
            command.Parameters.Add("PolledStatus", SqlDbType.Int).Value = node.PolledStatus;
            command.Parameters.Add("@CustomStatus", SqlDbType.Char, 20).Value = node.CustomStatus;

            // Must match the TotalMemory and fullStatisticsUpdateQuery fragments added above.
            // TotalMemory belongs to the NodesData statement, and the rest belong to the
            // NodesStatistics statement.
            if (fullUpdate)
            {
                command.Parameters.Add("ResponseTime", SqlDbType.SmallInt).Value = node.ResponseTime;
                command.Parameters.Add("PercentLoss", SqlDbType.Real).Value = node.PercentLoss;
                command.Parameters.Add("AvgResponseTime", SqlDbType.SmallInt).Value = node.AvgResponseTime;
                command.Parameters.Add("MinResponseTime", SqlDbType.SmallInt).Value = node.MinResponseTime;
                command.Parameters.Add("MaxResponseTime", SqlDbType.SmallInt).Value = node.MaxResponseTime;
                command.Parameters.Add("CPULoad", SqlDbType.SmallInt).Value = node.CPULoad;
                command.Parameters.Add("TotalMemory", SqlDbType.Real).Value = node.TotalMemory;
                command.Parameters.Add("MemoryUsed", SqlDbType.Real).Value = node.MemoryUsed;
                command.Parameters.Add("PercentMemoryUsed", SqlDbType.Int).Value = node.PercentMemoryUsed;
                command.Parameters.Add("BufferNoMemThisHour", SqlDbType.Real).Value = node.BufferNoMemThisHour;
                command.Parameters.Add("BufferNoMemToday", SqlDbType.Real).Value = node.BufferNoMemToday;
                command.Parameters.Add("BufferSmMissThisHour", SqlDbType.Real).Value = node.BufferSmMissThisHour;
                command.Parameters.Add("BufferSmMissToday", SqlDbType.Real).Value = node.BufferSmMissToday;
                command.Parameters.Add("BufferMdMissThisHour", SqlDbType.Real).Value = node.BufferMdMissThisHour;
                command.Parameters.Add("BufferMdMissToday", SqlDbType.Real).Value = node.BufferMdMissToday;
                command.Parameters.Add("BufferBgMissThisHour", SqlDbType.Real).Value = node.BufferBgMissThisHour;
                command.Parameters.Add("BufferBgMissToday", SqlDbType.Real).Value = node.BufferBgMissToday;
                command.Parameters.Add("BufferLgMissThisHour", SqlDbType.Real).Value = node.BufferLgMissThisHour;
                command.Parameters.Add("BufferLgMissToday", SqlDbType.Real).Value = node.BufferLgMissToday;
                command.Parameters.Add("BufferHgMissThisHour", SqlDbType.Real).Value = node.BufferHgMissThisHour;
                command.Parameters.Add("BufferHgMissToday", SqlDbType.Real).Value = node.BufferHgMissToday;
            }

            command.Parameters.Add("StatCollection", SqlDbType.SmallInt).Value = Convert.ToInt32(node.StatCollection.TotalMinutes);
            command.Parameters.Add("Allow64BitCounters", SqlDbType.Bit).Value = node.Allow64BitCounters;
            command.Parameters.Add("SNMPV2Only", SqlDbType.Bit).Value = node.SNMPV2Only;
            command.Parameters.Add("AgentPort", SqlDbType.NVarChar).Value = node.SNMPPort;
            command.Parameters.Add("SNMPVersion", SqlDbType.TinyInt).Value = node.SNMPVersion;

            // The rows affected by both UPDATE statements are added together into this count.
            int affectedRowsCount = SqlHelper.ExecuteNonQuery(command);

            // The reflow runs only when at least one row changed, so an ID with no rows in either
            // table skips it. The reflow is a separate call, outside this batch.
            if (affectedRowsCount > 0)
            {
                ReflowNodeChildStatus(node.Id);
            }

            return affectedRowsCount;
        }

        #endregion Update

        public static void ReflowNodeChildStatus(int nodeID)
        {
            instance.ReflowNodeChildStatus(nodeID);
        }

        /// <summary>
        /// Runs the swsp_ReflowNodeChildStatus stored procedure for one node ID, and disposes the
        /// command when it finishes.
        /// </summary>
        void DALs.INodeDAL.ReflowNodeChildStatus(int nodeID)
        {
            using (var command = SqlHelper.GetStoredProcCommand("swsp_ReflowNodeChildStatus"))
            {
                command.Parameters.AddWithValue("@nodeid", SqlDbType.Int).Value = nodeID;

                SqlHelper.ExecuteNonQuery(command);
            }
        }

        #region Delete

        public static void DeleteNode(Node node)
        {
            instance.DeleteNode(node);
        }

        /// <summary>
        /// All deletion work happens inside the swsp_DeleteNode stored procedure. Only node.Id is
        /// sent, so the rest of the Node has no effect.
        /// </summary>
        void DALs.INodeDAL.DeleteNode(Node node)
        {
            SqlCommand command = SqlHelper.GetStoredProcCommand("swsp_DeleteNode");
            command.Parameters.Add("@id", SqlDbType.Int).Value = node.Id;
            SqlHelper.ExecuteNonQuery(command);
        }

        #endregion Delete

        #region EnumerateUnmanagedNodes

        public static List<int> EnumerateUnmanagedNodes()
        {
            return instance.EnumerateUnmanagedNodes();
        }

        /// <summary>
        /// Returns the IDs of nodes flagged UnManaged, in ascending order, read from the first
        /// column. When no node matches, the list is empty.
        /// </summary>
        List<int> DALs.INodeDAL.EnumerateUnmanagedNodes()
        {
            SqlCommand command = SqlHelper.GetTextCommand("SELECT NodeId FROM Nodes WITH (NOLOCK) WHERE UnManaged = 1 ORDER BY NodeId");

            var list = new List<int>();
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                    list.Add(DatabaseFunctions.GetInt32(reader, 0));
            }

            return list;
        }

        #endregion EnumerateUnmanagedNodes

        #region UpdateEntityType

        public static void UpdateEntityType(int nodeId, string entityType)
        {
            instance.UpdateEntityType(nodeId, entityType);
        }

        /// <summary>
        /// A zero or negative ID returns silently without any query. A positive ID with no matching
        /// row updates nothing and raises no error.
        /// </summary>
        void DALs.INodeDAL.UpdateEntityType(int nodeId, string entityType)
        {
            if (nodeId <= 0)
                return;

            using (SqlCommand sqlCommand = SqlHelper.GetTextCommand("Update [NodesData] Set [EntityType]=@EntityType Where [NodeID]=@NodeID"))
            {
                sqlCommand.Parameters.Add("@NodeID", SqlDbType.Int, 4).Value = nodeId;
                sqlCommand.Parameters.Add("@EntityType", SqlDbType.NVarChar, 100).Value = entityType;

                SqlHelper.ExecuteNonQuery(sqlCommand);
            }
        }

        #endregion UpdateEntityType

        #region UpdateCustomStatus

        /// <summary>
        /// Updates a node custom status in the database
        /// </summary>
        public static void UpdateCustomStatus(int nodeId, bool status)
        {
            instance.UpdateCustomStatus(nodeId, status);
        }

        /// <summary>
        /// Writes only the CustomStatus bit. The ID is not checked, so an ID with no row just runs
        /// an update that changes nothing.
        /// </summary>
        void DALs.INodeDAL.UpdateCustomStatus(int nodeId, bool status)
        {
            const string sql = "Update [NodesData] set CustomStatus=@CustomStatus where NodeID=@NodeID";

            using (SqlCommand sqlCommand = SqlHelper.GetTextCommand(sql))
            {
                sqlCommand.Parameters.Add("@NodeID", SqlDbType.Int, 4).Value = nodeId;
                sqlCommand.Parameters.Add("@CustomStatus", SqlDbType.Bit).Value = status;

                SqlHelper.ExecuteNonQuery(sqlCommand);
            }
        }

        #endregion UpdateCustomStatus

        #region GetNodesSnmpCredentialsV3

        public static Dictionary<int, Tuple<SnmpCredentialsV3, SnmpCredentialsV3>> GetNodesSnmpCredentialsV3()
        {
            return instance.GetNodesSnmpCredentialsV3();
        }

        /// <summary>
        /// Maps every node to a pair of SNMPv3 credentials, read-only first and read-write second.
        /// The LEFT JOINs keep nodes that have no credential settings, and their pair holds nulls.
        /// The full credential list is fetched lazily, at the first row that references a
        /// credential, and reused while it is non-empty. Each ID is then looked up in memory, not
        /// with a query per node.
        /// </summary>
        Dictionary<int, Tuple<SnmpCredentialsV3, SnmpCredentialsV3>> DALs.INodeDAL.GetNodesSnmpCredentialsV3()
        {
            var credentialManager = new CredentialManager();
            var results = new Dictionary<int, Tuple<SnmpCredentialsV3, SnmpCredentialsV3>>();

            const string sql =
            @"
Select N.NodeID, RO.SettingValue AS ROCredID, RW.SettingValue AS RWCredID From Nodes N
LEFT JOIN NodeSettings RO ON RO.NodeID=N.NodeID AND RO.SettingName=@ROSettingName
LEFT JOIN NodeSettings RW ON RW.NodeID=N.NodeID AND RW.SettingName=@RWSettingName";

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@ROSettingName", NodeSettingsNames.RoSnmpCredentialSettingName);
                cmd.Parameters.AddWithValue("@RWSettingName", NodeSettingsNames.RwSnmpCredentialSettingName);

                // When ExecuteDataTable returns null, the method returns an empty dictionary.
                DataTable result = SqlHelper.ExecuteDataTable(cmd);

                if (result != null)
                {
                    int nodeIdColumnIdx = result.Columns["NodeID"].Ordinal;
                    int roCredIdColumnIdx = result.Columns["ROCredID"].Ordinal;
                    int rwCredIdColumnIdx = result.Columns["RWCredID"].Ordinal;

                    SnmpCredentialsV3[] credentials = new SnmpCredentialsV3[0];

                    foreach (DataRow u in result.Rows)
                    {
                        SnmpCredentialsV3 roSnmp = null;
                        SnmpCredentialsV3 rwSnmp = null;

                        // Setting values are parsed with int.Parse, so a non-numeric stored value
                        // throws FormatException out of this method. A NULL from the left join
                        // becomes 0, which means no credential.
                        var roCredId = u[roCredIdColumnIdx] != null && u[roCredIdColumnIdx] != DBNull.Value ? int.Parse(u[roCredIdColumnIdx].ToString()) : 0;
                        var rwCredId = u[rwCredIdColumnIdx] != null && u[rwCredIdColumnIdx] != DBNull.Value ? int.Parse(u[rwCredIdColumnIdx].ToString()) : 0;
                        var nodeId = u[nodeIdColumnIdx] != null && u[nodeIdColumnIdx] != DBNull.Value ? int.Parse(u[nodeIdColumnIdx].ToString()) : 0;

                        // An empty array means nothing has been fetched yet. If the fetch itself
                        // returns no credentials, the array stays empty and the fetch runs again
                        // on the next row that has an ID.
                        if (!credentials.Any())
                        {
                            if (roCredId > 0 || rwCredId > 0)
                            {
                                credentials = credentialManager.GetCredentials<SnmpCredentialsV3>().ToArray();
                            }
                        }

                        // An ID with no matching credential leaves that side null, and so does an
                        // ID of 0.
                        if (roCredId > 0) roSnmp = credentials.FirstOrDefault(x => x.ID == roCredId);
                        if (rwCredId > 0) rwSnmp = credentials.FirstOrDefault(x => x.ID == rwCredId);

                        // Uses indexer assignment rather than Add, so a node that appears on
                        // several rows keeps its last pair instead of throwing. For example, node
                        // 7 with RO setting 12 and no RW setting maps to (credential 12 if it
                        // exists, null).
                        results[nodeId] = new Tuple<SnmpCredentialsV3, SnmpCredentialsV3>(roSnmp, rwSnmp);
                    }
                }
            }

            return results;
        }

        #endregion GetNodesSnmpCredentialsV3
    }
}

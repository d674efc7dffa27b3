/*
 * Loads monitored nodes from NodesData, joined with their statistics, engine, node settings and
 * agent rows, and builds a Node object from each row. It also writes polled node values back to
 * the database. On the read path, GetNode and GetAllNodes format one SQL text from node_items and
 * _cortexPollingMarks, and CreateFromReader maps each row, resolving SNMPv3 credentials on the
 * way. Duplicate node IDs are dropped, and then PlaceInCredentials fills WMI usernames and
 * passwords through BuildNodeToCredentialIDMap, GetSharedCredentials and UpdateNodesCredentials.
 * On the write path, SynchronizeNodesData updates NodesData for one node and passes its statistics
 * properties back to SynchronizeNodes, which writes them to NodesStatistics in a single bulk call.
 * TimeToLocal converts DateTime values to local time before any of them become SQL parameters.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SQL;
using ValteMex.Common.Net;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Net;

using ValteMex.Orion.Collector.Plugins.BL;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Common;
using ValteMex.Logging;
using ValteMex.Collector.Contract;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
	public class NodeDAL : INodeDAL
	{
        #region Read Nodes

        /// <summary>
        /// Setting names that are pasted verbatim into an IN (...) clause by string.Format. Each
        /// entry must therefore stay a quoted SQL literal, and entries must be separated by commas.
        /// A node that has more than one of these settings yields one row per match.
        /// </summary>
        private readonly string _cortexPollingMarks =
            "'NetMan.Cisco.Aci.PollingEnabled'," +
            "'NetMan.Firewalls.PaloAlto.PollingEnabled'";

        /// <summary>
        /// Column list shared by both read queries. CreateFromReader looks these columns up by name
        /// or alias, so renaming an alias here needs the same change there. ns.SettingValue carries
        /// the WMI credential ID. PreferredAddressFamilyForDhcp falls back from the node's own
        /// setting, to the global default declared in the query, to 4.
        /// </summary>
        private const string node_items = @" n.NodeID, n.IP_Address, n.Status, n.PolledStatus, n.CustomStatus, n.StatusLED,
n.UnManaged, n.UnManageFrom, n.UnManageUntil, n.[External], n.PollInterval, n.EngineID,
n.ObjectSubType,
n.AgentPort, n.SNMPVersion, n.Community, n.StatCollection, n.RediscoveryInterval, n.DynamicIP, n.DNS, n.SysName, n.Caption,
n.RWCommunity
,n.EntityType
,n.Description
,n.Contact
,n.Location
,n.SysObjectID
,n.Vendor
,n.VendorIcon
,n.IOSImage
,n.IOSVersion
,n.MachineType
,n.Allow64BitCounters
,ns.SettingName, ns.SettingValue
,COALESCE(tns3.SettingValue, @DefPreferredAddressFamilyForDhcp, 4) as PreferredAddressFamilyForDhcp
,agent.AgentGuid AS AgentAddress
,n.IsServer
,n.Category
,nstats.LastBoot
,snmpV3CredId.SettingValue as SNMPV3CredId
,cortexAssigned.SettingValue as CortexAssigned";

        /// <summary>
        /// Returns the node with the given ID, or null when no row matches. The joins can return
        /// several rows for one node, for example when it has both settings in _cortexPollingMarks,
        /// so only the first row per ID is kept.
        /// </summary>
        public Node GetNode(int id)
        {
            List<Node> nl = new List<Node>(500);

            // The DECLARE and SELECT of @DefPreferredAddressFamilyForDhcp must come before the
            // main SELECT, because the COALESCE in node_items reads that variable.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(string.Format(@"
DECLARE @DefPreferredAddressFamilyForDhcp AS INT
SELECT @DefPreferredAddressFamilyForDhcp = CurrentValue FROM Settings WITH(NOLOCK) WHERE SettingID LIKE 'SWNetPerfMon-Settings-Default Preferred AddressFamily DHCP'

SELECT {0}
FROM dbo.NodesData n WITH(NOLOCK)
    LEFT JOIN dbo.NodesStatistics nstats WITH(NOLOCK) ON n.NodeID = nstats.NodeID 
    LEFT JOIN dbo.Engines e WITH(NOLOCK) ON n.EngineID = e.EngineID 
    LEFT JOIN dbo.NodeSettings ns WITH(NOLOCK) ON n.NodeID = ns.NodeID AND ns.SettingName = @settingName
    LEFT JOIN dbo.NodeSettings tns3 WITH(NOLOCK) ON n.NodeID = tns3.NodeID AND tns3.SettingName = 'Core.PreferredAddressFamilyForDhcp'
    LEFT JOIN dbo.NodeSettings snmpV3CredId WITH(NOLOCK) ON n.NodeID = snmpV3CredId.NodeID AND snmpV3CredId.SettingName = @snmpV3SettingName
    LEFT JOIN dbo.NodeSettings cortexAssigned WITH(NOLOCK) ON n.NodeID = cortexAssigned.NodeID AND cortexAssigned.SettingName IN ({1})
    LEFT JOIN dbo.AgentManagement_Agents agent WITH(NOLOCK) ON n.NodeID = agent.NodeId
WHERE n.NodeID = @NodeId", node_items, _cortexPollingMarks)))
            {
                // Both setting names are passed as parameters. The query text itself differs from
                // GetAllNodes only in its WHERE clause.
                cmd.Parameters.Add("@snmpV3SettingName", SqlDbType.NVarChar).Value = NodeSettingsNames.RoSnmpCredentialSettingName;
                cmd.Parameters.Add("@settingName", SqlDbType.NVarChar).Value = NodeSettingsNames.WmiCredentialSettingName;
                cmd.Parameters.Add("@NodeId", SqlDbType.Int).Value = id;

                using (var reader = SqlHelper.ExecuteReader(cmd))
                    while (reader.Read())
                    {
                        // No credential manager or cache is passed here, so SetSNMPv3Credentials
                        // creates its own CredentialManager for this row if the row has an SNMPv3
                        // credential ID.
                        Node n = CreateFromReader(reader);

                        //Detect duplicates and discard dups
                        if (!nl.Exists((Node node) => { return node.ID == n.ID; }))
                        {
                            nl.Add(n);
                        }
                    }
            }

			// Runs after the reader is disposed. It sets WMI credentials on whatever nodes were
			// read, and does nothing visible when the list is empty.
			PlaceInCredentials(ref nl);

			return nl.FirstOrDefault();
        }

		/// <summary>
		/// Maps one row by column name and substitutes a default for each NULL column. Parse errors
		/// are not caught here: a non-numeric AgentPort or SNMPv3 credential ID throws to the
		/// caller. GetAllNodes catches such errors per row, while GetNode lets them propagate.
		/// </summary>
		private Node CreateFromReader(IDataReader reader, CredentialManager credentialManager = null, Dictionary<int, SnmpCredentialsV3> snmpCredentialCacheDictionary = null)
        {
            Node node = new Node();
            int ordinal = -1;

            ordinal = reader.GetOrdinal("NodeID");
            // A NULL NodeID becomes 0, and 0 is also the key the duplicate checks use.
            node.ID = reader.IsDBNull(ordinal) ? 0 : reader.GetInt32(ordinal);

            ordinal = reader.GetOrdinal("IP_Address");
            // A node without an address gets the loopback address string, so IPAddress is never
            // null.
            node.IPAddress = reader.IsDBNull(ordinal) ? IPAddress.Loopback.ToString() : reader.GetString(ordinal);

            ordinal = reader.GetOrdinal("Status");
            // Status is stored as text and parsed case-insensitively by enum name. Enum.Parse also
            // accepts a numeric string, so "2" maps to the value 2. PolledStatus, in contrast, is
            // an integer cast directly to the enum.
            node.Status = reader.IsDBNull(ordinal) ? NodeStatus.Unknown : (NodeStatus)Enum.Parse(typeof(NodeStatus), reader.GetString(ordinal), true);

            ordinal = reader.GetOrdinal("CustomStatus");
            node.CustomStatus = !reader.IsDBNull(ordinal) && reader.GetBoolean(ordinal);

            ordinal = reader.GetOrdinal("PolledStatus");
            node.PolledStatus = (NodeStatus)(reader.IsDBNull(ordinal) ? 0 : reader.GetInt32(ordinal));

            ordinal = reader.GetOrdinal("StatusLED");
            node.StatusLED = reader.IsDBNull(ordinal) ? string.Empty : reader.GetString(ordinal).TrimEnd();

            ordinal = reader.GetOrdinal("UnManaged");
            node.UnManaged = !reader.IsDBNull(ordinal) && reader.GetBoolean(ordinal);

            ordinal = reader.GetOrdinal("UnManageFrom");
            node.UnManageFrom = reader.IsDBNull(ordinal) ? DateTime.MinValue : reader.GetDateTime(ordinal);

            ordinal = reader.GetOrdinal("UnManageUntil");
            node.UnManageUntil = reader.IsDBNull(ordinal) ? DateTime.MinValue : reader.GetDateTime(ordinal);

            ordinal = reader.GetOrdinal("DynamicIP");
            node.IsDynamicIP = !reader.IsDBNull(ordinal) && reader.GetBoolean(ordinal);

            ordinal = reader.GetOrdinal("DNS");
            node.DNS = reader.IsDBNull(ordinal) ? string.Empty : reader.GetString(ordinal);

            ordinal = reader.GetOrdinal("External");
            node.External = !reader.IsDBNull(ordinal) && reader.GetBoolean(ordinal);

            ordinal = reader.GetOrdinal("PollInterval");
            node.PollInterval = !reader.IsDBNull(ordinal) ? reader.GetInt16(ordinal) : 120; // default - 2 min.

            ordinal = reader.GetOrdinal("AgentPort");
            // AgentPort is stored as a string. NULL gives 161, while a non-numeric value throws
            // FormatException.
            node.AgentPort = reader.IsDBNull(ordinal) ? 161 : Convert.ToInt32(reader.GetString(ordinal));

            ordinal = reader.GetOrdinal("StatCollection");
            node.StatCollection = !reader.IsDBNull(ordinal) ? reader.GetInt16(ordinal) : (Int16)1; // default - 1 min.

            ordinal = reader.GetOrdinal("RediscoveryInterval");
            node.RediscoveryInterval = reader.IsDBNull(ordinal) ? 1 : reader.GetInt32(ordinal);

			ordinal = reader.GetOrdinal("CortexAssigned");
            // The setting value goes from string to int to bool, so "0" gives false and "1" or any
            // other non-zero number gives true. Non-numeric text throws.
            node.CortexAssigned = !reader.IsDBNull(ordinal) && Convert.ToBoolean(Convert.ToInt32(reader.GetString(ordinal)));

            node.SysName = reader.GetWithDefault("SysName", string.Empty);
            node.ObjectSubType = reader.GetWithDefault("ObjectSubType", string.Empty);
            node.EntityType = reader.GetWithDefault("EntityType", string.Empty);
            node.Caption = reader.GetWithDefault("Caption", string.Empty);

            ordinal = reader.GetOrdinal("SNMPVersion");
            // Enum.ToObject does not check that the byte is a defined SNMPVersion value; an
            // undefined byte simply becomes that numeric enum value.
            node.SNMPVersion = reader.IsDBNull(ordinal) ? SNMPVersion.None : (SNMPVersion)Enum.ToObject(typeof(SNMPVersion), reader.GetByte(ordinal));

            node.Community = reader.GetWithDefault("Community", string.Empty);
            node.RWCommunity = reader.GetWithDefault("RWCommunity", string.Empty);
            ordinal = reader.GetOrdinal("SNMPV3CredId");
            // A NULL value means no SNMPv3 credential. SetSNMPv3Credentials then resets all SNMPv3
            // fields to their empty defaults.
            var snmpV3CredId = reader.IsDBNull(ordinal) ? (int?)null : int.Parse(reader.GetString(ordinal));
            SetSNMPv3Credentials(node, snmpV3CredId, credentialManager, snmpCredentialCacheDictionary);

            // A value of 0 means no WMI shared credential, which makes PlaceInCredentials skip
            // this node.
            node.WmiSharedCredentialID = ReadCredentialID(reader);

            node.Allow64BitCounters = reader.GetWithDefault("Allow64BitCounters", false);

            // The SQL already applies 4 as a last resort, so this default only matters if the
            // column itself comes back NULL.
            int prefAddrFamily = reader.GetWithDefault("PreferredAddressFamilyForDhcp", 4);
            node.PreferredIPAddressType = prefAddrFamily; 
            node.Description = reader.GetWithDefault("Description", string.Empty);
            node.Contact = reader.GetWithDefault("Contact", string.Empty);
            node.Location = reader.GetWithDefault("Location", string.Empty);
            node.SystemObjectID = reader.GetWithDefault("SysObjectID", string.Empty);
            node.Vendor = reader.GetWithDefault("Vendor", string.Empty);
            node.VendorIcon = reader.GetWithDefault("VendorIcon", string.Empty).Trim();
            node.IOSImage = reader.GetWithDefault("IOSImage", string.Empty);
            node.IOSVersion = reader.GetWithDefault("IOSVersion", string.Empty);
            node.MachineType = reader.GetWithDefault("MachineType", string.Empty);
            node.IsServer = reader.GetWithDefault<bool?>("IsServer", null);

            // -1 serves as the "no value" marker. A NULL column, or a stored -1, both leave
            // Category null.
            var category = reader.GetWithDefault("Category", -1);
            if (category != -1)
                node.Category = category;
            else
                node.Category = null;

            ordinal = reader.GetOrdinal("LastBoot");
            // SqlDataReader returns DateTime values of unspecified kind, which ToUniversalTime
            // treats as local time. The write path reverses this through TimeToLocal.
            node.LastBoot = reader.IsDBNull(ordinal) ? DateTime.MinValue : reader.GetDateTime(ordinal).ToUniversalTime();

            // AgentAddress is filled only for nodes of the Agent subtype. If no agent row is
            // joined, the address stays null and an error is logged, but the node is still
            // returned.
            node.AgentAddress = null;
            if(node.IsOfSubType(ValteMex.Orion.Core.Common.Models.NodeSubType.Agent))
            {
                var agentAddress = reader.GetWithDefault<Guid?>("AgentAddress", null);
                if(agentAddress.HasValue)
                    node.AgentAddress = agentAddress.Value.ToString();
                else
                    log.ErrorFormat("Node '{0}' has SubType set to Agent but there is no agent associated with it. Polling will probably not work.", node.ID);
            }
            return node;
        }

        /// <summary>
        /// Copies SNMPv3 settings from a stored credential onto the node. When a cache is given,
        /// each credential ID is fetched at most once across calls; a failed fetch stores nothing,
        /// so the next row with that ID tries again. Any exception, including a failed fetch or an
        /// enum name missing from the node's enum, is logged and leaves every SNMPv3 field at its
        /// default.
        /// </summary>
        private void SetSNMPv3Credentials(Node node, int? credentialId, CredentialManager manager = null, Dictionary<int, SnmpCredentialsV3> snmpCredentialCacheDictionary = null)
        {
            if(credentialId.HasValue)
            {
                try
                {
                    SnmpCredentialsV3 credential;

                    if (snmpCredentialCacheDictionary != null)
                    {
                        if (!snmpCredentialCacheDictionary.TryGetValue(credentialId.Value, out credential))
                        {
                            // The caller's manager is reused when one is supplied; otherwise one
                            // is created for this call only.
                            manager = manager ?? new CredentialManager();
                            credential = manager.GetCredential<SnmpCredentialsV3>(credentialId.Value);
                            snmpCredentialCacheDictionary[credentialId.Value] = credential;
                        }
                    }
                    else
                    {
                        manager = manager ?? new CredentialManager();
                        credential = manager.GetCredential<SnmpCredentialsV3>(credentialId.Value);
                    }

                    // The two enums are converted by name. A credential value whose name does not
                    // exist in SNMPv3AuthType throws ArgumentException, which the catch block
                    // handles.
                    node.SNMPv3AuthType = (SNMPv3AuthType)Enum.Parse(typeof(SNMPv3AuthType), credential.AuthenticationType.ToString());
                    node.SNMPv3PrivacyType = (SNMPv3PrivacyType)Enum.Parse(typeof(SNMPv3PrivacyType),
                        credential.PrivacyType.ToString());
                    node.SNMPv3PrivKeyIsPwd = credential.PrivacyKeyIsPassword;
                    node.SNMPv3AuthKeyIsPwd = credential.AuthenticationKeyIsPassword;
                    node.SNMPv3PrivKey = credential.PrivacyPassword;
                    node.SNMPv3AuthKey = credential.AuthenticationPassword;
                    node.SNMPv3Username = credential.UserName;
                    node.SNMPv3Context = credential.Context;
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Failed to retrieve SNMPv3 credential (ID = {0}) for node (ID = {1}).\nException - {2}", credentialId.Value, node.ID, ex);
                    SetSNMPv3CredentialsToDefault(node);
                }
            }
            else
            {
                SetSNMPv3CredentialsToDefault(node);
            }
        }

        /// <summary>
        /// Resets every SNMPv3 field, so a node never keeps a partial set of values after a failed
        /// lookup.
        /// </summary>
        private static void SetSNMPv3CredentialsToDefault(Node node)
        {
            node.SNMPv3AuthType = SNMPv3AuthType.None;
            node.SNMPv3PrivacyType = SNMPv3PrivacyType.None;
            node.SNMPv3PrivKeyIsPwd = false;
            node.SNMPv3AuthKeyIsPwd = false;
            node.SNMPv3PrivKey = string.Empty;
            node.SNMPv3AuthKey = string.Empty;
            node.SNMPv3Username = string.Empty;
            node.SNMPv3Context = string.Empty;
        }

        /// <summary>
        /// Returns the WMI credential ID from ns.SettingValue, or 0 when the value is NULL, empty
        /// or not a number. The last case is logged instead of thrown, so one bad setting does not
        /// stop the node from loading.
        /// </summary>
        private int ReadCredentialID(IDataReader reader)
        {
            int credentialId = 0;
            string settingValue = string.Empty;
            try
            {
                int ordinal = reader.GetOrdinal("SettingValue");
                settingValue = reader.IsDBNull(ordinal) ? string.Empty : reader.GetString(ordinal);
                if (!string.IsNullOrEmpty(settingValue))
                    credentialId = Convert.ToInt32(settingValue);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("NodeDaL.ReadCredentialID {0} {1}", settingValue, ex);
            }
            return credentialId;
        }

        /// <summary>
        /// Groups node IDs by engine. A NULL EngineID is grouped under key 0, so rows (5, engine
        /// 2), (6, engine 2) and (7, NULL) give lookup[2] = {5, 6} and lookup[0] = {7}.
        /// </summary>
        public ILookup<int, int> GetNodesIdPerEngineId()
        {
            List<KeyValuePair<int, int>> result = new List<KeyValuePair<int, int>>();

            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT NodeID, EngineID FROM dbo.NodesData n WITH(NOLOCK)"))
            {
                using (var reader = SqlHelper.ExecuteReader(cmd))
                    while (reader.Read())
                    {
                        int ordinal = reader.GetOrdinal("NodeID");
                        int nodeId = reader.IsDBNull(ordinal) ? 0 : reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("EngineID");
                        int engineId = reader.IsDBNull(ordinal) ? 0 : reader.GetInt32(ordinal);

                        result.Add(new KeyValuePair<int, int>(engineId, nodeId));
                    }
            }
            return result.ToLookup(x => x.Key, x => x.Value);
        }

        public IEnumerable<Node> GetAllNodes()
        {
            return GetAllNodes(null);
        }

        /// <summary>
        /// A null serverName returns every node. Otherwise only nodes whose engine has that
        /// ServerName are returned, which drops nodes with no matching Engines row. Rows that fail
        /// to map are logged and skipped, and the remaining nodes are returned in NodeID order.
        /// </summary>
        public IEnumerable<Node> GetAllNodes(string serverName)
        {
            List<Node> nl = new List<Node>(500);
            HashSet<int> nodes = new HashSet<int>();
            using (SqlCommand cmd = SqlHelper.GetTextCommand(string.Format(@"
DECLARE @DefPreferredAddressFamilyForDhcp AS INT
SELECT @DefPreferredAddressFamilyForDhcp = CurrentValue FROM Settings WITH(NOLOCK) WHERE SettingID LIKE 'SWNetPerfMon-Settings-Default Preferred AddressFamily DHCP'

SELECT {0}
FROM dbo.NodesData n WITH(NOLOCK)
    LEFT JOIN dbo.NodesStatistics nstats WITH(NOLOCK) ON n.NodeID = nstats.NodeID 
    LEFT JOIN dbo.Engines e WITH(NOLOCK) ON n.EngineID = e.EngineID 
    LEFT JOIN dbo.NodeSettings ns WITH(NOLOCK) ON n.NodeID = ns.NodeID AND ns.SettingName =@settingName
    LEFT JOIN dbo.NodeSettings tns3 WITH(NOLOCK) ON n.NodeID = tns3.NodeID AND tns3.SettingName = 'Core.PreferredAddressFamilyForDhcp'
    LEFT JOIN dbo.NodeSettings snmpV3CredId WITH(NOLOCK) ON n.NodeID = snmpV3CredId.NodeID AND snmpV3CredId.SettingName = @snmpV3SettingName
    LEFT JOIN dbo.NodeSettings cortexAssigned WITH(NOLOCK) ON n.NodeID = cortexAssigned.NodeID AND cortexAssigned.SettingName IN ({1})
    LEFT JOIN dbo.AgentManagement_Agents agent WITH(NOLOCK) ON n.NodeID = agent.NodeId
{2} ORDER BY n.NodeID", node_items, _cortexPollingMarks,
                serverName != null ? "WHERE e.ServerName=@serverName" : string.Empty)))
            {
                cmd.Parameters.Add("@snmpV3SettingName", SqlDbType.NVarChar).Value = NodeSettingsNames.RoSnmpCredentialSettingName;
                cmd.Parameters.Add("@settingName", SqlDbType.NVarChar).Value = NodeSettingsNames.WmiCredentialSettingName;
                if (serverName != null)
                    cmd.Parameters.AddWithValue("serverName", serverName);

                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    // One manager and one cache are shared by all rows. For example, 100 nodes
                    // that use SNMPv3 credential 7 trigger a single fetch of that credential.
                    var credManager = new CredentialManager();
                    var snmpCredentialCacheDictionary = new Dictionary<int, SnmpCredentialsV3>();
                    while (reader.Read())
                    {
                        // Per-row try/catch keeps a single malformed row from aborting the whole
                        // read.
                        try
                        {
                            Node n = CreateFromReader(reader, credManager, snmpCredentialCacheDictionary);

                            //Detect duplicates and discard dups
                            if (!nodes.Contains(n.ID))
                            {
                                nl.Add(n);
                                nodes.Add(n.ID);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.ErrorFormat("Failed to get node from database.\nException - {0}", ex);
                        }
                    }
                }
            }

			PlaceInCredentials(ref nl);

			return nl;
        }

        /// <summary>
        /// Runs the three WMI credential steps in order: map node IDs to credential IDs, fetch
        /// those credentials, then copy usernames and passwords onto the nodes. Any exception is
        /// logged, and the nodes are returned without WMI usernames or passwords being set.
        /// </summary>
        private void PlaceInCredentials(ref List<Node> nodeList)
        {
            try
            {
				var nodeToCredMap = BuildNodeToCredentialIDMap(nodeList);
				var sharedCredentialDictionary = GetSharedCredentials(nodeToCredMap);
				UpdateNodesCredentials(nodeList, sharedCredentialDictionary);
			}
            catch (Exception ex)
            {
                log.Error("PlaceInCredentials Error reading Node WmiSharedSharedCrentials", ex);
            }
        }

		/// <summary>
		/// Update Each Node with associated Credentials
		/// </summary>
		private void UpdateNodesCredentials(List<Node> nodeList, Dictionary<int, UsernamePasswordCredential> mapNodeCredentials)
		{
			// Nodes with no entry in the map are left unchanged. A node is updated only when the
			// fetched credential's ID equals its own WmiSharedCredentialID; otherwise the
			// discrepancy is logged and the node keeps its old values.
			foreach (Node node in nodeList)
			{
				UsernamePasswordCredential cred = null;
				int nodeId = node.ID;
				if (mapNodeCredentials.TryGetValue(nodeId, out cred))
				{
					if (node.WmiSharedCredentialID == cred.ID)
					{
						node.WmiUserName = cred.Username;
						node.WmiPassword = cred.Password;
						log.DebugFormat("Updating NodeId:{0},WmiSharedCredentialId:{1},WmiUserName:{2}", nodeId, cred.ID, cred.Username);
					}
					else
					{
						log.ErrorFormat("UpdateNodesCredentials discrepency between NodeId:{0} NodeSettings.SettingValue(WmiCredential):{1} SharedCredential:{2}",
							nodeId, node.WmiSharedCredentialID, cred.ID);
					}

				}
			}
		}

		/// <summary>
		/// Map each node ID to the ID of its WMI shared credential, for nodes that have one
		/// </summary>
		private Dictionary<int, int> BuildNodeToCredentialIDMap(List<Node> listNode)
		{
			// Dictionary.Add throws on a repeated node ID. Both callers remove duplicate IDs
			// before calling this method.
			Dictionary<int, int> mapNodeToSharedCredenatilID = new Dictionary<int, int>(listNode.Count);
			foreach (Node n in listNode)
			{
				// 0 is the "no credential" value produced by ReadCredentialID.
				if (n.WmiSharedCredentialID != default(int))
				{
					mapNodeToSharedCredenatilID.Add(n.ID, n.WmiSharedCredentialID);
				}
			}
			return mapNodeToSharedCredenatilID;
		}

		/// <summary>
		/// Uses the credential manager to create a Dictionary of the node ID and related WMI credential for nodes  
		/// </summary>
		private Dictionary<int, UsernamePasswordCredential> GetSharedCredentials(Dictionary<int, int> mapNodeToSharedCredenatilID)
		{
			var nodeSharedCredential = new Dictionary<int, UsernamePasswordCredential>();
			if (mapNodeToSharedCredenatilID.Count > 0)
			{
				CredentialManager credentialManager = new CredentialManager();
				// All credential IDs are requested in one call. The values may repeat when several
				// nodes share one credential.
				IEnumerable<UsernamePasswordCredential> cred = credentialManager.GetCredentials<UsernamePasswordCredential>(mapNodeToSharedCredenatilID.Values);
				foreach (KeyValuePair<int, int> keypair in mapNodeToSharedCredenatilID)
				{
					UsernamePasswordCredential ucPWCred;
					// A linear search per node. A credential ID that the manager did not return is
					// simply left out, and that node gets no WMI username or password.
					ucPWCred = cred.Where(x => x.ID == keypair.Value).FirstOrDefault();
					if (ucPWCred != null)
					{
						nodeSharedCredential.Add(keypair.Key, ucPWCred);
					}
				}
			}
			return nodeSharedCredential;
		}
		#endregion

		#region Synchronize
		/// <summary>
		/// Routes through the batch method so that single and bulk updates take the same path.
		/// </summary>
		public void SynchronizeNode(Node node)
        {
            SynchronizeNodes(new[] { node });
        }

        /// <summary>
        /// Updates NodesData one node at a time, while collecting every node's statistics into a
        /// single bulk write to NodesStatistics at the end. If a node throws, earlier NodesData
        /// updates remain applied and no statistics are written. A null node throws
        /// ArgumentNullException.
        /// </summary>
        public void SynchronizeNodes(IEnumerable<Node> nodes)
        {
            var bulkUpdatePayload = new BulkUpdatePayload<int>();
            foreach (var node in nodes)
            {
                ICollection<EntityProperty> statisticalProperties;
                SynchronizeNodesData(node, out statisticalProperties);

                if(statisticalProperties.Count != 0)
                    bulkUpdatePayload.AddValues(node.ID, statisticalProperties.Select(p => (p.Name, TimeToLocal(p.Name, p.Value))));
            }

            // Skips the bulk call entirely when no node produced statistics properties.
            if(bulkUpdatePayload.Data.Count == 0)
                return;

            _nodesStatisticsBulkUpdateDal.UpdateTable(bulkUpdatePayload);
        }

        /// <summary>
        /// Bulk writer for NodesStatistics, keyed by NodeID, using the type map and update
        /// overrides from Metadata.Nodes.
        /// </summary>
        internal readonly BulkUpdateDAL<int> _nodesStatisticsBulkUpdateDal = new BulkUpdateDAL<int>("NodesStatistics", new[] { "NodeID" }, Metadata.Nodes.NodesStatisticsTypeMap, Metadata.Nodes.SqlUpdateOverrides);

        /// <summary>
        /// Reads SystemUpTime, LastBoot and LastSystemUpTimePollUtc for one node and returns them
        /// through the out parameters. NULL values become -1 and DateTime.MinValue. LastBoot is
        /// converted to UTC, but LastSystemUpTimePollUtc is returned as stored. A missing node
        /// throws KeyNotFoundException.
        /// </summary>
        public void UpdateNodeLastBootData(int nodeID, out float systemUpTime, out DateTime lastBoot, out DateTime lastSystemupTimePollUtc)
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT SystemUpTime, LastBoot, LastSystemUpTimePollUtc FROM Nodes WITH(NOLOCK) WHERE NodeID = @NodeID"))
            {
                cmd.Parameters.AddWithValue("NodeID", nodeID);

                using (var reader = SqlHelper.ExecuteReader(cmd))
                    if (reader.Read())
                    {
                        systemUpTime = reader.IsDBNull(0) ? -1.0f : reader.GetFloat(0);
                        lastBoot = reader.IsDBNull(1) ? DateTime.MinValue : reader.GetDateTime(1).ToUniversalTime();
                        lastSystemupTimePollUtc = reader.IsDBNull(2) ? DateTime.MinValue : reader.GetDateTime(2);
                    }
                    else
                        throw new KeyNotFoundException(string.Format("Node with ID {0} not found", nodeID));
            }
        }

        /// <summary>
        /// Builds an UPDATE of NodesData from the node's entity properties. Statistics properties
        /// are passed back through statisticalProperties instead of being written here. Some
        /// columns are written conditionally on other columns of the same row, and a few properties
        /// are never written at all.
        /// </summary>
        private void SynchronizeNodesData(Node node, out ICollection<EntityProperty> statisticalProperties)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }

            bool pollerDoesntUseWMI = false;
            Entity nodeEntity = node.ToEntity();
            statisticalProperties = new List<EntityProperty>();
            // This initial text is replaced below once the SET list is known. If no column
            // qualifies, the command is never executed.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(@"UPDATE n SET
{0}
FROM NodesData n
WHERE n.NodeID = @NodeID"))
            {
                cmd.Parameters.AddWithValue("NodeID", node.ID);
                StringBuilder queryBuilder = new StringBuilder();
                foreach (var item in nodeEntity.GetProperties())
                {
                    if (Node.Property.IsStatisticsProperty(item.Name))
                    {
                        statisticalProperties.Add(item);
                        // An unset LastBoot is sent as the smalldatetime minimum, because
                        // DateTime.MinValue lies outside the smalldatetime range. TimeToLocal
                        // recognises that marker and leaves it unconverted.
                        if (item.Name == "LastBoot" && node.LastBoot == DateTime.MinValue)
                            item.Value = MinSqlSmallDateDime;
                        continue;
                    }

                    // Default template: {0} is the property name and {1} the table alias. For
                    // Contact it yields "n.[Contact]=@Contact".
                    string itemValue = "{1}.[{0}]=@{0}";
                    switch (item.Name)
                    {
                        // Properties listed here get no SET clause and no parameter.
                        case "WmiSharedCrednetialID":
                        case "WmiUsername":
                        case "WmiPassword":
                        case "TopologyPollInterval":
                        case "TopologyThrottling":
                        case "AgentAddress":
                            continue;
                        // The address, its GUID and its type change only for dynamic-IP nodes. The
                        // GUID and the type are computed in C# and inlined as literals; only the
                        // address travels as a parameter.
                        case "IP_Address":
                            itemValue = "{1}.[{0}]=CASE WHEN {1}.DynamicIP = 1 THEN @{0} ELSE {1}.[{0}] END";
                            itemValue += ",\n{1}.IPAddressGUID=CASE WHEN {1}.DynamicIP = 1 THEN '" + CommonHelper.IPtoSqlGuid((string)item.Value).ToString() + "' ELSE {1}.IPAddressGUID END";
                            itemValue += ",\n{1}.IP_Address_Type=CASE WHEN {1}.DynamicIP = 1 THEN '" + IPAddressHelper.GetIpAddressType((string)item.Value) + "' ELSE {1}.IP_Address_Type END";
                            break;
						case "IOSVersion":
						case "IOSImage":
							// Rows of the listed entity types keep their stored values. For a
							// "Vendor" item, the clause becomes "n.[Vendor]=CASE WHEN
							// n.EntityType<>... THEN @Vendor ELSE n.[Vendor] END".
							itemValue = "{1}.[{0}]=CASE WHEN {1}.EntityType<>'Orion.VMHost' AND {1}.EntityType<>'Orion.VIM.VCenters' AND {1}.EntityType<>'Orion.VIM.Hosts' THEN @{0} ELSE {1}.[{0}] END";
							break;
						case "MachineType":
						case "IsServer":
						case "VendorIcon":
						case "Vendor":
							itemValue = "{1}.[{0}]=CASE WHEN {1}.EntityType<>'Orion.UCS' AND {1}.EntityType<>'Orion.VMHost' AND {1}.EntityType<>'Orion.VIM.VCenters' AND {1}.EntityType<>'Orion.VIM.Hosts' THEN @{0} ELSE {1}.[{0}] END";
							break;
						case "SysObjectID":
							itemValue = "{1}.[{0}]=CASE WHEN {1}.EntityType<>'Orion.UCS' THEN @{0} ELSE {1}.[{0}] END";
							break;
						case "Caption":
							//don't update if @{0} is null or empty, instead set it to SysName then DNS then IP
							itemValue = "{1}.[{0}] = COALESCE( NULLIF(@{0},''), NULLIF({1}.SysName,''), NULLIF({1}.DNS,''), {1}.IP_Address)";
                            break;
                        case "Status":
                            // A node with CustomStatus set keeps its stored Status. Sending either
                            // status property also schedules the child-status reflow after the
                            // update.
                            itemValue = "{1}.[{0}]=CASE WHEN {1}.CustomStatus = 0 THEN @{0} ELSE {1}.[{0}] END";
                            pollerDoesntUseWMI = true;
                            break;
                        case "PolledStatus":
                            pollerDoesntUseWMI = true;
                            break;
                    }

                    // Clauses are separated by commas, so the first clause gets no separator.
                    if(queryBuilder.Length != 0)
                    {
                        queryBuilder.Append(",\n");
                    }

                    queryBuilder.AppendFormat(itemValue, item.Name, "n");
                    // Every clause written to the SET list gets a matching parameter with the same
                    // name. DateTime values are converted by TimeToLocal, and nulls become DBNull.
                    cmd.Parameters.AddWithValue(item.Name, TimeToLocal(item.Name, item.Value));
                }

                if (queryBuilder.Length > 0)
                {
					cmd.CommandText = cmd.CommandText = string.Format(@"UPDATE n SET
{0}
FROM NodesData n
WHERE n.NodeID = @NodeID", queryBuilder.ToString());
					SqlHelper.ExecuteNonQuery(cmd);
                }
            }

            // Runs after the UPDATE, so the reflow sees the new status values.
            if (pollerDoesntUseWMI)
                ValteMex.Orion.Core.Common.NodeDAL.ReflowNodeChildStatus(node.ID);
        }
        #endregion

        /// <summary>
        /// Prepares a value for a SQL parameter. Null becomes DBNull. A DateTime is converted to
        /// local time, except for LastSystemUpTimePollUtc and the smalldatetime marker. Because
        /// ToLocalTime treats an unspecified-kind value as UTC, a LastBoot read back by
        /// CreateFromReader (and so already in UTC) is turned back into local time here.
        /// </summary>
        private static object TimeToLocal(string name, object value)
        {
            object val = value ?? DBNull.Value;
            if (val is DateTime)
            {
                DateTime time = (DateTime)val;
                if (name != "LastSystemUpTimePollUtc" && time != MinSqlSmallDateDime)
                    val = time.ToLocalTime();
            }
            return val;
        }

        private static readonly Log log = new Log();

        /// <summary>
        /// The earliest value a SQL smalldatetime can hold. It is used as the stored form of "no
        /// LastBoot".
        /// </summary>
        private static readonly DateTime MinSqlSmallDateDime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}

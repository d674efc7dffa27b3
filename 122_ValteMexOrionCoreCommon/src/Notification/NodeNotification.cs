/*
 * Builds node change notifications. A node, or a ready-made property bag, is flattened into
 * NodeProperties and optionally compared with an older snapshot, and the differences are kept in
 * ChangedProperties. CheckProperties recomputes that difference from the current snapshots, so the
 * constructors and setters assign a snapshot first and then call it. When the base class gathers
 * indication and source instance properties, the overrides add the origin, the source instance
 * type and URI, and identifying fields. They also add each changed non-secret value together with
 * its previous value in a nested PreviousProperties bag.
 */
namespace ValteMex.Orion.Core.Common.Notification
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    using ValteMex.Logging;
    using ValteMex.Orion.Common;
    using ValteMex.Data.SQL;
    using ValteMex.Orion.Core.Common.Indications;
    using ValteMex.Orion.Core.Common.Models;
    using ValteMex.InformationService.Contract2;

    public class NodeNotification : CommonNotification
    {
        /// <summary>
        /// The origin used by constructors that take no origin. VolumeNotification uses it as its
        /// default as well.
        /// </summary>
        public static readonly string DefaultOrigin = "ValteMex.Orion";        
        /// <summary>
        /// Only the constructor that takes an origin replaces this initial value.
        /// </summary>
        private readonly string origin = DefaultOrigin;
        /// <summary>
        /// For notifications built from a property bag, this is parsed from the bag's NodeId entry.
        /// </summary>
        private readonly int nodeId;

        // Credential values that are never copied into the published source instance properties.
        internal static readonly HashSet<string> SecretPropertyKeys = new HashSet<string>
            {
                "WMIPassword",
                "SNMPV3AuthPassword",
                "SNMPV3PrivacyPassword",
                "RWSNMPV3AuthPassword",
                "RWSNMPV3PrivacyPassword",
                "Community",
                "RWCommunity"
            };

        /// <summary>
        /// Rejects a null or empty origin. Because there is no old snapshot, every flattened
        /// property lands in ChangedProperties unless the indication type is Deleted.
        /// </summary>
        public NodeNotification(string indicationType, Node node, string origin, string accountId)
            : base(indicationType, accountId)
        {
            if (string.IsNullOrEmpty(origin))
            {
                throw new ArgumentException("origin is not valid");
            }

            this.NodeProperties = GetNodeProperties(node);
            this.ChangedProperties = this.CheckProperties();

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this.nodeId = node.Id;
            this.origin = origin;
        }

        /// <summary>
        /// NodeProperties stays null and ChangedProperties empty. Source instance properties
        /// therefore carry only InstanceType, NodeId and an empty PreviousProperties bag.
        /// </summary>
        public NodeNotification(string indicationType, int nodeId, string accountId)
            : base(indicationType, accountId)
        {
            this.nodeId = nodeId;
            this.ChangedProperties = new PropertyBag();
        }

        /// <summary>
        /// Without an old snapshot, every flattened property counts as changed. A later
        /// SetOldNodeProperties call turns this into a real comparison.
        /// </summary>
        public NodeNotification(string indicationType, Node node, string accountId)
            : base(indicationType, accountId)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this.NodeProperties = GetNodeProperties(node);
            this.ChangedProperties = this.CheckProperties();
            this.nodeId = node.Id;
        }

        /// <summary>
        /// Stores the given bags themselves rather than copies. The NodeId value's string form must
        /// parse as an int, or int.Parse throws. A null originProperties makes every current
        /// property count as changed.
        /// </summary>
        public NodeNotification(string indicationType, PropertyBag currentProperties, PropertyBag originProperties, string accountId)
            : base(indicationType, accountId)
        {
            if (!currentProperties.ContainsKey("NodeId"))
            {
                throw new ArgumentException("currentProperties should contain 'NodeId' key");
            }

            this.NodeProperties = currentProperties;
            this.OldNodeProperties = originProperties;
            this.ChangedProperties = this.CheckProperties();
            this.nodeId = int.Parse(currentProperties["NodeId"].ToString());            
        }

        /// <summary>
        /// Both nodes are flattened by the same method, so the diff compares matching keys. Any key
        /// whose values are Equal in both snapshots drops out of ChangedProperties.
        /// </summary>
        public NodeNotification(string indicationType, Node node, Node oldNode, string accountId)
            : base(indicationType, accountId)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (oldNode == null)
            {
                throw new ArgumentNullException("oldNode");
            }

            this.NodeProperties = GetNodeProperties(node);
            this.OldNodeProperties = GetNodeProperties(oldNode);
            this.ChangedProperties = this.CheckProperties();
            this.nodeId = node.Id;
        }

        public PropertyBag NodeProperties { get; private set; }

        public PropertyBag OldNodeProperties { get; private set; }

        public PropertyBag ChangedProperties { get; private set; }

        /// <summary>
        /// ChangedProperties is empty for Deleted indications and for the id-only constructor, so
        /// this is false in those cases.
        /// </summary>
        public bool AnyChange => this.ChangedProperties.Count > 0;

        /// <summary>
        /// Replaces the current snapshot and recomputes the diff against whichever old snapshot is
        /// held, if any.
        /// </summary>
        public void SetNodeProperties(Node node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this.NodeProperties = GetNodeProperties(node);
            this.ChangedProperties = this.CheckProperties();
        }

        /// <summary>
        /// Replaces the old snapshot and recomputes the diff. For the single-node constructors,
        /// this turns "everything changed" into a per-key comparison.
        /// </summary>
        public void SetOldNodeProperties(Node node) 
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            this.OldNodeProperties = GetNodeProperties(node);
            this.ChangedProperties = this.CheckProperties();
        }

        /// <summary>
        /// A key counts as changed when it is new, or when its value differs. Keys missing from the
        /// new snapshot are reported with a null value, but only if their old value was non-null.
        /// Example: old {Caption:"a", Vendor:null, DNS:"x"} and new {Caption:"b"} give
        /// {Caption:"b", DNS:null}, and Vendor is skipped.
        /// </summary>
        private PropertyBag CheckProperties()
        {
            var result = new PropertyBag();

            // Deleted notifications, and notifications without a current snapshot, report no
            // changes at all.
            if (this.IndicationType == IndicationHelper.GetIndicationType(Indications.IndicationType.Deleted) ||
                this.NodeProperties == null)
            {
                return result;
            }

            foreach (var newProperty in this.NodeProperties)
            {
                var changed = this.OldNodeProperties == null;

                if (this.OldNodeProperties != null)
                {
                    if (this.OldNodeProperties.ContainsKey(newProperty.Key))
                    {
                        var oldProp = this.OldNodeProperties[newProperty.Key];
                        
                        // Null equals only null. Otherwise Equals is called on the new value, so
                        // boxed values compare by type and value: a boxed int 5 equals another
                        // boxed int 5 but not a boxed long 5.
                        changed = newProperty.Value == null
                            ? oldProp != null
                            : !newProperty.Value.Equals(oldProp);
                    }
                    else
                    {
                        changed = true;
                    }
                }

                if (changed)
                {
                    result.Add(newProperty.Key, newProperty.Value);
                }
            }

            if (this.OldNodeProperties == null)
            {
                return result;
            }

            // These are keys present only in the old snapshot. They are absent from NodeProperties
            // by construction, so their entries cannot collide with those added in the loop above.
            var removedKeys = this.OldNodeProperties.Keys.Except(this.NodeProperties.Keys).ToList();
            foreach (var removedKey in removedKeys)
            {
                // An old key whose value was already null is not reported as removed, which
                // matches the rule that null equals null.
                if (this.OldNodeProperties[removedKey] != null)
                {
                    result.Add(removedKey, null);
                }
            }
            
            return result;
        }

        /// <summary>
        /// Any exception, including a database failure, is swallowed and turned into an empty
        /// string. A failed caption lookup therefore never stops a notification from being built.
        /// GetNodeProperties calls this once per snapshot, so each flattening costs one query.
        /// </summary>
        public static string GetEngineCaption(int engineId)
        {
            try
            {
                // The engine id goes in as a command parameter rather than being concatenated into
                // the SQL text.
                using (var command = SqlHelper.GetTextCommand("SELECT ServerName + ' (' + IP + ')' FROM Engines WITH(NOLOCK) WHERE EngineId = @EngineId"))
                {
                    command.Parameters.AddWithValue("@EngineId", engineId);
                    return (string) SqlHelper.ExecuteScalar(command);
                }
            }
            catch (Exception)
            { 
                // ignored
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds a flat bag from the node: fixed keys first, then custom properties, then node
        /// settings.
        /// </summary>
        private static PropertyBag GetNodeProperties(Node node)
        {
            // Caption falls back to Name, and then to an empty string, when the caption is null or
            // empty. Status and GroupStatus are trimmed when non-empty, so padding alone does not
            // register as a change. SNMP version, privacy and auth types are stored as their
            // ToString text.
            var result = new PropertyBag
                {
                    {"ObjectSubType", node.ObjectSubType},
                    {"IP_Address", node.IpAddress},
                    {"DynamicIP", node.DynamicIP},
                    {"Caption", string.IsNullOrEmpty(node.Caption) ? node.Name ?? string.Empty : node.Caption},
                    {"Description", node.Description},
                    {"WMIUsername", node.WmiCredential.UserName},
                    {"WMIPassword", node.WmiCredential.Password},
                    {"SNMPVersion", node.SNMPVersion.ToString()},
                    {"SNMPV3UserName", node.ReadOnlyCredentials.SNMPv3UserName},
                    {"SNMPV3AuthPassword", node.ReadOnlyCredentials.SNMPv3AuthPassword},
                    {"SNMPV3PrivacyPassword", node.ReadOnlyCredentials.SNMPv3PrivacyPassword},
                    {"SNWUG2OwduUdsDcSpc", node.ReadOnlyCredentials.SNMPV3AuthKeyIsPwd},
                    {"SNTLI7IrazCemJoJxn", node.ReadOnlyCredentials.SNMPV3PrivKeyIsPwd},
                    {"SNMPv3PrivacyType", node.ReadOnlyCredentials.SNMPv3PrivacyType.ToString()},
                    {"SNMPv3AuthType", node.ReadOnlyCredentials.SNMPv3AuthType.ToString()},
                    {"SNMPv3Context", node.ReadOnlyCredentials.SnmpV3Context},
                    {"RWSNMPV3UserName", node.ReadWriteCredentials.SNMPv3UserName},
                    {"RWSNMPV3AuthPassword", node.ReadWriteCredentials.SNMPv3AuthPassword},
                    {"RWSNMPV3PrivacyPassword", node.ReadWriteCredentials.SNMPv3PrivacyPassword},
                    {"RWPDGCR9ZqvvZntKcHkb", node.ReadWriteCredentials.SNMPV3AuthKeyIsPwd},
                    {"RWKVCJS9UlamJpkQrPfp", node.ReadWriteCredentials.SNMPV3PrivKeyIsPwd},
                    {"RWSNMPv3PrivacyType", node.ReadWriteCredentials.SNMPv3PrivacyType.ToString()},
                    {"RWSNMPv3AuthType", node.ReadWriteCredentials.SNMPv3AuthType.ToString()},
                    {"RWSNMPv3Context", node.ReadWriteCredentials.SnmpV3Context},
                    {"AgentPort", node.SNMPPort},
                    {"Allow64BitCounters", node.Allow64BitCounters},
                    {"SNMPV2Only", node.SNMPV2Only},
                    {"Community", node.ReadOnlyCredentials.CommunityString},
                    {"RWCommunity", node.ReadWriteCredentials.CommunityString},
                    {"EngineID", node.EngineID},
                    {"EngineCaption", GetEngineCaption(node.EngineID)},
                    {"PollInterval", node.PollIntervalInt},
                    {"StatCollection", node.StatCollectionInt},
                    {"NextPoll", node.NextPoll},
                    {"NextRediscovery", node.NextRediscovery},
                    {"UnManaged", node.UnManaged},
                    {"UnManageFrom", node.UnManageFrom},
                    {"UnManageUntil", node.UnManageUntil},
                    {"BlockUntil", node.BlockUntil},
                    {"DNS", node.DNS},
                    {"SysName", node.SysName},
                    {"Vendor", node.Vendor},
                    {"SysObjectID", node.SysObjectID},
                    {"Location", node.Location},
                    {"Contact", node.Contact},
                    {"VendorIcon", node.VendorIcon},
                    {"IOSImage", node.IOSImage},
                    {"IOSVersion", node.IOSVersion},
                    {"GroupStatus", !string.IsNullOrEmpty(node.GroupStatus) ? node.GroupStatus.Trim() : node.GroupStatus},
                    {"LastSync", node.LastSync},
                    {"MachineType", node.MachineType},
                    {"Severity", node.Severity},
                    {"CPULoad", node.CPULoad},
                    {"TotalMemory", node.TotalMemory},
                    {"CustomPollerLastStatisticsPoll", node.CustomPollerLastStatisticsPoll},
                    {"CustomPollerLastStatisticsPollSuccess", node.CustomPollerLastStatisticsPollSuccess},
                    {"RediscoveryInterval", node.RediscoveryInterval},
                    {"Status", !string.IsNullOrEmpty(node.Status) ? node.Status.Trim() : node.Status}, 
                };

            // Null or DBNull custom values become empty strings, so a value cleared to NULL and
            // one set to empty compare as equal in the diff.
            foreach (var customProperty in node.CustomProperties)
            {
                var value = customProperty.Value;
                if (value == null || value == DBNull.Value)
                {
                    value = string.Empty;
                }

                result.Add(customProperty.Key, value);
            }
            // Node settings get the same null and DBNull handling and go into the same bag.
            foreach (var customProperty in node.NodeSettings)
            {
                object value = customProperty.Value;
                if (value == null || value == DBNull.Value)
                {
                    value = string.Empty;
                }

                result.Add(customProperty.Key, value);
            }
            return result;
        }

        /// <summary>
        /// The origin is always set. Only Created, ObjectModified and Deleted indications also get
        /// SourceInstanceType, plus SourceInstanceUri when the snapshot holds a Uri.
        /// </summary>
        protected override IDictionary<string, object> GetIndicationProperties()
        {
            IDictionary<string, object> properties = base.GetIndicationProperties();
            properties[IndicationConstants.Origin] = this.origin;
            var indicationType = IndicationHelper.GetIndicationType(Indications.IndicationType.Created);
            var deleteIndicationType = IndicationHelper.GetIndicationType(Indications.IndicationType.Deleted);
            var objectModifiedIndicationType = IndicationHelper.GetIndicationType(Indications.IndicationType.ObjectModified);
            if (this.IndicationType != indicationType && this.IndicationType != objectModifiedIndicationType
                && this.IndicationType != deleteIndicationType)
            {
                return properties;
            }

            // GetNodeProperties has no fixed Uri key. This value therefore comes from a
            // caller-supplied bag or from a custom property or setting named Uri.
            if (this.NodeProperties != null && this.NodeProperties.TryGetValue("Uri", out var nodeUri))
            {
                properties["SourceInstanceUri"] = nodeUri;
            }

            properties["SourceInstanceType"] = "Orion.Nodes";            
            return properties;
        }

        /// <summary>
        /// Identifying fields come first. Then each changed non-secret property adds or overwrites
        /// its entry and records its prior value. Example: if Caption changed from "a" to "b",
        /// ObjectName and Caption are both "b", and PreviousProperties holds Caption "a".
        /// </summary>
        protected override IDictionary<string, object> GetSourceInstanceProperties()
        {
            var sourceInstanceProperties = new Dictionary<string, object>
                                        {
                                            { "InstanceType", "Orion.Nodes" },
                                            { "NodeId", this.nodeId }
                                        };

            if (this.NodeProperties != null)
            {
                // These three keys are read by indexer without a presence check, unlike the
                // optional keys below.
                sourceInstanceProperties.Add(
                    "IPAddress", this.NodeProperties["IP_Address"]);
                sourceInstanceProperties.Add(
                    "ObjectName", this.NodeProperties["Caption"]);
                sourceInstanceProperties.Add(
                    "ObjectStatus", this.NodeProperties["Status"]);

                if (this.NodeProperties.TryGetValue("Uri", out var nodeUri))
                {
                    sourceInstanceProperties.Add("Uri", nodeUri);
                }

                if (this.NodeProperties.TryGetValue("DisplayName", out var displayName))
                {
                    sourceInstanceProperties.Add("DisplayName", displayName);
                }

                if (this.NodeProperties.TryGetValue("MachineType", out var machineType))
                {
                    sourceInstanceProperties.Add("MachineType", machineType);
                }

                if (this.NodeProperties.TryGetValue("SysObjectID", out var sysObjectId))
                {
                    sourceInstanceProperties.Add("SysObjectID", sysObjectId);
                }
            }

            var previousProperties = new PropertyBag();
            foreach (var changedProperty in this.ChangedProperties)
            {
                // Secret credential keys are skipped completely, so neither their new values nor
                // their old values are published.
                if (SecretPropertyKeys.Contains(changedProperty.Key))
                {
                    continue;
                }

                // This uses indexer assignment rather than Add, because a changed key such as
                // MachineType or SysObjectID may already be present from above, and Dictionary.Add
                // would throw.
                sourceInstanceProperties[changedProperty.Key] = changedProperty.Value;                
                if (this.OldNodeProperties == null)
                {
                    // There is no old snapshot, so there is no previous value to record.
                    previousProperties.Add(changedProperty.Key, null);
                }
                else
                {
                    // A key that is new in this snapshot gets null as its previous value.
                    previousProperties.Add(
                        changedProperty.Key,
                        this.OldNodeProperties.ContainsKey(changedProperty.Key) 
                            ? this.OldNodeProperties[changedProperty.Key] 
                            : null);                
                }
            }

            // Always added, and empty when no non-secret property changed.
            sourceInstanceProperties.Add("PreviousProperties", previousProperties);
            return sourceInstanceProperties;
        }
    }
}

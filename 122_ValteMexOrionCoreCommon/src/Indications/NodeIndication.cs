/*
 * Builds the event payload for a node add, change or delete by flattening the node's fields into a
 * property bag and comparing it with an earlier snapshot when one is given. Constructors that take
 * node data, and the two setters, store NodeProperties and optionally OldNodeProperties, then call
 * CheckProperties, so ChangedProperties tracks the latest pair. GetSourceInstanceProperties
 * combines the node's identity, the changed values and their previous values.
 * GetIndicationProperties adds the origin and the source instance details. Flattening a Node also
 * queries the database for the engine caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Indications
{
    /// <summary>
    /// Use this node indication UV module providers in Orion
    /// </summary>
    [Obsolete( "Use NodeNotification class along with new PublisherClient" )]
    public class NodeIndication : Indication
    {
        /// <summary>
        /// Origin reported when no origin argument is given; only the three-argument Node
        /// constructor replaces it.
        /// </summary>
        public static readonly string DEFAULT_ORIGIN = "ValteMex.Orion";
        private int nodeId;
        private string origin = DEFAULT_ORIGIN;

        /// <summary>
        /// Creates new NodeIndication instance
        /// </summary>
        /// <param name="indicationType">type of Indication</param>
        /// <param name="node">new Node data</param>
        /// <param name="origin">name of process generating indication</param>
        public NodeIndication( IndicationType indicationType, Node node, string origin )
            : base( indicationType )
        {
            // An empty origin is rejected as well as null, since the value is published as the
            // indication's Origin.
            if( string.IsNullOrEmpty( origin ) )
            {
                throw new ArgumentException( "origin is not valid" );
            }

            if( node == null )
            {
                throw new ArgumentNullException( "node" );
            }

            // The bags must be set before CheckProperties runs, because it reads them. With no old
            // bag every current key counts as changed, so a node built here reports all its
            // properties.
            this.NodeProperties = GetNodeProperties( node );
            this.ChangedProperties = CheckProperties();
            this.nodeId = node.Id;
            this.origin = origin;
        }

        /// <summary>
        /// Builds an indication from the id alone. NodeProperties stays null and ChangedProperties
        /// is an empty bag, so AnyChange is false. The source instance then carries only the type,
        /// the id and an empty PreviousProperties.
        /// </summary>
        public NodeIndication( IndicationType indicationType, int nodeId )
            : base( indicationType )
        {
            this.nodeId = nodeId;
            this.ChangedProperties = new PropertyBag();
        }

        public NodeIndication( IndicationType indicationType, Node node )
            : base( indicationType )
        {
            if( node == null )
            {
                throw new ArgumentNullException( "node" );
            }

            this.NodeProperties = GetNodeProperties( node );
            this.ChangedProperties = CheckProperties();
            this.nodeId = node.Id;
        }

        /// <summary>
        /// Takes bags that are already flattened. originProperties may be null, in which case every
        /// current key counts as changed.
        /// </summary>
        public NodeIndication( IndicationType indicationType, PropertyBag currentProperties, PropertyBag originProperties )
            : base( indicationType )
        {
            if( !currentProperties.ContainsKey( "NodeId" ) )
            {
                throw new ArgumentException( "currentProperties should contain 'NodeId' key" );
            }

            this.NodeProperties = currentProperties;
            this.OldNodeProperties = originProperties;
            this.ChangedProperties = CheckProperties();
            // NodeId may hold any value whose string form parses as an int, e.g. the boxed int 42
            // or the string "42"; anything else makes int.Parse throw a FormatException.
            this.nodeId = int.Parse( currentProperties[ "NodeId" ].ToString() );
        }

        public NodeIndication( IndicationType indicationType, Node node, Node oldNode )
            : base( indicationType )
        {
            if( node == null )
            {
                throw new ArgumentNullException( "node" );
            }

            if( oldNode == null )
            {
                throw new ArgumentNullException( "oldNode" );
            }

            // Both snapshots go through the same GetNodeProperties, so equal fields yield equal
            // values and only real differences reach ChangedProperties.
            this.NodeProperties = this.GetNodeProperties( node );
            this.OldNodeProperties = this.GetNodeProperties( oldNode );
            this.ChangedProperties = CheckProperties();
            this.nodeId = node.Id;
        }

        /// <summary>
        /// Gets NodeProperties
        /// </summary>
        public PropertyBag NodeProperties { get; private set; }

        /// <summary>
        /// Gets OldNodeProperties
        /// </summary>
        public PropertyBag OldNodeProperties { get; private set; }

        /// <summary>
        /// Gets ChangedProperties
        /// </summary>
        public PropertyBag ChangedProperties { get; private set; }

        /// <summary>
        /// Gets AnyChange
        /// </summary>
        public bool AnyChange
        {
            get
            {
                // True when CheckProperties found at least one added, changed or removed key. It
                // is always false for a Deleted indication, since CheckProperties skips that type.
                return this.ChangedProperties.Count > 0;
            }
        }

        /// <summary>
        /// Replaces the current snapshot and recomputes the changes against whatever old snapshot
        /// is already set. node must be non-null because its members are read directly.
        /// </summary>
        public void SetNodeProperties( Node node )
        {
            this.NodeProperties = GetNodeProperties( node );
            this.ChangedProperties = CheckProperties();
        }

        /// <summary>
        /// Works like SetNodeProperties but for the old snapshot; calling both, in either order,
        /// leaves ChangedProperties computed from the final pair.
        /// </summary>
        public void SetOldNodeProperties( Node node )
        {
            this.OldNodeProperties = GetNodeProperties( node );
            this.ChangedProperties = CheckProperties();
        }

        /// <summary>
        /// Compares NodeProperties with OldNodeProperties key by key. Example: old {Caption:"a",
        /// Vendor:"x", Location:null} and new {Caption:"b", Contact:"c"} give {Caption:"b",
        /// Contact:"c", Vendor:null}. Location is not reported because its old value was already
        /// null.
        /// </summary>
        private PropertyBag CheckProperties()
        {
            PropertyBag changed = new PropertyBag();

            // A Deleted indication, or one with no current snapshot, reports no changes and
            // returns the empty bag.
            if( this.indicationType != Indications.IndicationType.Deleted && this.NodeProperties != null )
            {
                foreach( KeyValuePair<string, object> pair in this.NodeProperties )
                {
                    // Without an old snapshot every current key, even one with a null value, is
                    // treated as changed.
                    bool changedOrExtendedProperty = this.OldNodeProperties == null;
                    if( !changedOrExtendedProperty )
                    {
                        if( this.OldNodeProperties.ContainsKey( pair.Key ) )
                        {
                            object oldValue = this.OldNodeProperties[ pair.Key ];
                            if( pair.Value == null )
                            {
                                // Null on both sides counts as unchanged; null replacing a value
                                // counts as a change.
                                changedOrExtendedProperty = oldValue != null;
                            }
                            else
                            {
                                // Uses the current value's Equals, so boxed values compare by
                                // value. A boxed 5 equals another boxed 5, but an int 5 does not
                                // equal a long 5 or the string "5".
                                changedOrExtendedProperty = !pair.Value.Equals( oldValue );
                            }
                        }
                        else
                        {
                            // It wasn't there previously - count this as a change / extended property
                            changedOrExtendedProperty = true;
                        }
                    }
                    if( changedOrExtendedProperty )
                    {
                        changed.Add( pair.Key, pair.Value );
                    }
                }

                // Removed keys are added with a null value, which in the result looks the same as
                // a key whose value changed to null.
                if( this.OldNodeProperties != null )
                {
                    // Detect deleted properties - any old properties no longer present in the new set
                    var newKeys = this.NodeProperties.Keys;
                    var deletedPropertyKeys = this.OldNodeProperties.Keys.Except( newKeys );
                    foreach( var deletedPropertyKey in deletedPropertyKeys )
                    {
                        // A removed key whose old value was null is skipped, matching the rule
                        // that null to null is no change.
                        if( this.OldNodeProperties[ deletedPropertyKey ] != null )
                        {
                            changed.Add( deletedPropertyKey, null );
                        }
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Looks up the polling engine's display text, built in SQL as the server name followed by
        /// its IP in parentheses.
        /// </summary>
        public static string GetEngineCaption( int engineId )
        {
            // The engine id is passed as the @EngineId parameter rather than written into the SQL
            // text. NOLOCK reads the row without waiting for locks held by other transactions.
            string sql = string.Format( @"SELECT ServerName + ' (' + IP + ')' FROM Engines WITH(NOLOCK) WHERE EngineId = @EngineId" );
            try
            {
                using( var cmd = SqlHelper.GetTextCommand( sql ) )
                {
                    cmd.Parameters.AddWithValue( "@EngineId", engineId );
                    return (string)SqlHelper.ExecuteScalar( cmd );
                }
            }
            catch( Exception )
            {
                // Any exception yields an empty caption, so a failed lookup does not stop the node
                // properties from being built.
                return string.Empty;
            }
        }

        /// <summary>
        /// Extracts node properties
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private PropertyBag GetNodeProperties( Node node )
        {
            // Flattens a Node into a bag of fixed keys followed by its custom properties and node
            // settings. These key names are what CheckProperties compares and what
            // GetSourceInstanceProperties reads back, such as IP_Address, Caption and Status.
            PropertyBag properties = new PropertyBag();

            properties.Add( "ObjectSubType", node.ObjectSubType );
            properties.Add( "IP_Address", node.IpAddress );
            properties.Add( "DynamicIP", node.DynamicIP );

            // Caption falls back to Name when it is null or empty, and then to an empty string.
            // Example: Caption "" and Name "core-sw1" give "core-sw1"; when both are null the
            // result is "".
            string caption = node.Caption;
            if( string.IsNullOrEmpty( caption ) )
            {
                caption = node.Name;
            }
            if( caption == null )
            {
                caption = string.Empty;
            }
            properties.Add( "Caption", caption );

            properties.Add( "Description", node.Description );

            // WmiCredential, ReadOnlyCredentials and ReadWriteCredentials are dereferenced without
            // checks, so each must be non-null.
            properties.Add( "WMIUsername", node.WmiCredential.UserName );
            properties.Add( "WMIPassword", node.WmiCredential.Password );

            // These values are stored as their ToString text, so CheckProperties compares them as
            // strings.
            properties.Add( "SNMPVersion", node.SNMPVersion.ToString() );

            properties.Add( "SNMPV3UserName", node.ReadOnlyCredentials.SNMPv3UserName );
            properties.Add( "SNMPV3AuthPassword", node.ReadOnlyCredentials.SNMPv3AuthPassword );
            properties.Add( "SNMPV3PrivacyPassword", node.ReadOnlyCredentials.SNMPv3PrivacyPassword );
            properties.Add( "SNWUG2OwduUdsDcSpc", node.ReadOnlyCredentials.SNMPV3AuthKeyIsPwd );
            properties.Add( "SNTLI7IrazCemJoJxn", node.ReadOnlyCredentials.SNMPV3PrivKeyIsPwd );
            properties.Add( "SNMPv3PrivacyType", node.ReadOnlyCredentials.SNMPv3PrivacyType.ToString() );
            properties.Add( "SNMPv3AuthType", node.ReadOnlyCredentials.SNMPv3AuthType.ToString() );
            properties.Add( "SNMPv3Context", node.ReadOnlyCredentials.SnmpV3Context );

            properties.Add( "RWSNMPV3UserName", node.ReadWriteCredentials.SNMPv3UserName );
            properties.Add( "RWSNMPV3AuthPassword", node.ReadWriteCredentials.SNMPv3AuthPassword );
            properties.Add( "RWSNMPV3PrivacyPassword", node.ReadWriteCredentials.SNMPv3PrivacyPassword );
            properties.Add( "RWPDGCR9ZqvvZntKcHkb", node.ReadWriteCredentials.SNMPV3AuthKeyIsPwd );
            properties.Add( "RWKVCJS9UlamJpkQrPfp", node.ReadWriteCredentials.SNMPV3PrivKeyIsPwd );
            properties.Add( "RWSNMPv3PrivacyType", node.ReadWriteCredentials.SNMPv3PrivacyType.ToString() );
            properties.Add( "RWSNMPv3AuthType", node.ReadWriteCredentials.SNMPv3AuthType.ToString() );
            properties.Add( "RWSNMPv3Context", node.ReadWriteCredentials.SnmpV3Context );

            properties.Add( "AgentPort", node.SNMPPort );
            properties.Add( "Allow64BitCounters", node.Allow64BitCounters );
            properties.Add( "SNMPV2Only", node.SNMPV2Only );

            properties.Add( "Community", node.ReadOnlyCredentials.CommunityString );
            properties.Add( "RWCommunity", node.ReadWriteCredentials.CommunityString );

            properties.Add( "EngineID", node.EngineID );
            // Runs one database query for every node flattened, so each constructor or setter that
            // takes a Node costs one query per snapshot.
            properties.Add( "EngineCaption", NodeIndication.GetEngineCaption( node.EngineID ) );
            properties.Add( "PollInterval", node.PollIntervalInt );
            properties.Add( "StatCollection", node.StatCollectionInt );
            properties.Add( "NextPoll", node.NextPoll );
            properties.Add( "NextRediscovery", node.NextRediscovery );
            properties.Add( "UnManaged", node.UnManaged );
            properties.Add( "UnManageFrom", node.UnManageFrom );
            properties.Add( "UnManageUntil", node.UnManageUntil );
            properties.Add( "BlockUntil", node.BlockUntil );

            properties.Add( "DNS", node.DNS );
            properties.Add( "SysName", node.SysName );
            properties.Add( "Vendor", node.Vendor );
            properties.Add( "SysObjectID", node.SysObjectID );
            properties.Add( "Location", node.Location );
            properties.Add( "Contact", node.Contact );

            properties.Add( "VendorIcon", node.VendorIcon );
            properties.Add( "IOSImage", node.IOSImage );
            properties.Add( "IOSVersion", node.IOSVersion );
            // GroupStatus and Status are trimmed, so "Up  " and "Up" compare equal; null and empty
            // values pass through unchanged.
            properties.Add( "GroupStatus", !string.IsNullOrEmpty( node.GroupStatus ) ? node.GroupStatus.Trim() : node.GroupStatus );
            properties.Add( "LastSync", node.LastSync );
            properties.Add( "MachineType", node.MachineType );

            properties.Add( "Severity", node.Severity );
            properties.Add( "CPULoad", node.CPULoad );
            properties.Add( "TotalMemory", node.TotalMemory );
            properties.Add( "CustomPollerLastStatisticsPoll", node.CustomPollerLastStatisticsPoll );
            properties.Add( "CustomPollerLastStatisticsPollSuccess", node.CustomPollerLastStatisticsPollSuccess );
            properties.Add( "RediscoveryInterval", node.RediscoveryInterval );
            properties.Add( "Status", !string.IsNullOrEmpty( node.Status ) ? node.Status.Trim() : node.Status );
            // Custom property values that are null or DBNull become empty strings, so unset custom
            // properties are published as "" rather than null.
            foreach( var kvPair in node.CustomProperties )
            {
                object o = kvPair.Value;
                if( o == null || o == DBNull.Value )
                {
                    o = string.Empty;
                }
                properties.Add( kvPair.Key, o );
            }
            // Node settings follow the same rule and go into the same flat bag as the custom
            // properties and the fixed keys.
            foreach( var kvPair in node.NodeSettings )
            {
                object o = kvPair.Value;
                if( o == null || o == DBNull.Value )
                {
                    o = string.Empty;
                }
                properties.Add( kvPair.Key, o );
            }

            return properties;
        }

        /// <summary>
        /// Returns the source instance (primary) properties
        /// </summary>
        /// <returns></returns>
        public override PropertyBag GetSourceInstanceProperties()
        {
            // Returns the bag published as the node instance: fixed identity keys first, then the
            // changed values and a nested PreviousProperties bag.
            PropertyBag properties = new PropertyBag();

            properties.Add( "InstanceType", "Orion.Nodes" );
            properties.Add( "NodeId", nodeId );

            // IP_Address, Caption and Status are read with the indexer, so a bag given to the
            // PropertyBag constructor needs these keys as well as NodeId.
            if( this.NodeProperties != null )
            {
                // node dependent
                properties.Add( "IPAddress", this.NodeProperties[ "IP_Address" ] );
                properties.Add( "ObjectName", this.NodeProperties[ "Caption" ] );
                properties.Add( "ObjectStatus", this.NodeProperties[ "Status" ] );

                // optional properties
                object uri;
                // Uri and DisplayName are copied only when present. GetNodeProperties adds them
                // only if a custom property or node setting carries that key.
                if( this.NodeProperties.TryGetValue( "Uri", out uri ) )
                {
                    properties.Add( "Uri", uri );
                }

                if( this.NodeProperties.TryGetValue( "DisplayName", out uri ) )
                {
                    properties.Add( "DisplayName", uri );
                }
            }

            // Add the current changed properties with previous values and also prepare the 'previous' property bag for that
            PropertyBag previousProperties = new PropertyBag();

            // Each changed key but a credential gets its current value at the top level and its previous value
            // inside "PreviousProperties". A changed key with the same name as one of the fixed
            // keys above keeps the fixed value at the top level.
            foreach( var kvp in this.ChangedProperties )
            {
                // Keys listed in NodeNotification.SecretPropertyKeys are left out of both the top
                // level and PreviousProperties.
                if( Notification.NodeNotification.SecretPropertyKeys.Contains( kvp.Key ) )
                {
                    continue;
                }

                // Checking first keeps a changed key from replacing a fixed key; for example, a
                // changed Uri leaves the Uri copied above in place.
                if( !properties.ContainsKey( kvp.Key ) )
                {
                    properties.Add( kvp.Key, kvp.Value );
                }

                // With no old snapshot there is no earlier value, so each previous entry is null.
                if( this.OldNodeProperties == null )
                {
                    previousProperties.Add( kvp.Key, null );
                }
                else
                {
                    // A newly added key gets a previous value of null, while a removed key has
                    // null at the top level and its old value here. Example: Caption changed from
                    // "a" to "b" gives top-level Caption "b" and PreviousProperties {Caption:"a"}.
                    previousProperties.Add( kvp.Key, this.OldNodeProperties.ContainsKey( kvp.Key ) ? this.OldNodeProperties[ kvp.Key ] : null );
                }
            }
            // PreviousProperties is always added, even when it is empty.
            properties.Add( "PreviousProperties", previousProperties );

            return properties;
        }

        /// <summary>
        /// Return indication properties.
        /// </summary>
        /// <returns>Indication properties</returns>
        public override PropertyBag GetIndicationProperties()
        {
            // Starts from the base class bag and adds Origin, which is DEFAULT_ORIGIN unless the
            // origin constructor was used.
            PropertyBag props = base.GetIndicationProperties();

            // Backward-compatible: set the Origin property
            props.Add( IndicationConstants.Origin, this.origin );

            // Indications of any other type get only the base properties and Origin.
            if( ( this.indicationType == Indications.IndicationType.Added ) || ( this.indicationType == Indications.IndicationType.Deleted ) || ( this.indicationType == Indications.IndicationType.Modified ) )
            {
                // set the additional relative information inside.
                // Required by the EntityDeletedHandler for handling the cascading deletions (node -> nodesettings, ...)
                if( this.NodeProperties != null )
                {
                    object uri;
                    if( this.NodeProperties.TryGetValue( "Uri", out uri ) )
                    {
                        props.Add( "SourceInstanceUri", uri );
                    }
                }

                // The indexer sets SourceInstanceType whether or not the base bag already has that
                // key, unlike the Add calls above.
                props[ "SourceInstanceType" ] = "Orion.Nodes";
            }

            return props;
        }
    }
}

/*
 * Holds one monitored node's identity, addressing, SNMP and WMI credentials, polling schedule,
 * status and performance readings as a serializable data contract, and most of its properties read
 * and write a private field directly. A few properties go through the case-insensitive
 * NodeSettings dictionary instead: IP address resolution, topology poll interval and the
 * web-browse template are stored there under the key constants declared in the class. The
 * DynamicIP and ObjectSubType setters delete those entries when the node stops qualifying for
 * them. Setting IpAddress also recomputes the cached GUID form of the address. After
 * deserialization a callback rebuilds CustomProperties so its keys stay case-insensitive, and
 * Clone returns a shallow copy that shares every dictionary and collection with the original.
 */
namespace ValteMex.Orion.Core.Common.Models
{
    using System;
    using System.Net.Sockets;
    using System.Net;
    using System.Collections.Generic;
    using System.Data.SqlTypes;
    using System.Runtime.Serialization;
    using System.Text;

    using ValteMex.Logging;
    using ValteMex.Orion.Core.Common;
    using ValteMex.Orion.Core.Common.Enums;
    using ValteMex.Orion.NetObjects;
    using ValteMex.NPM.Common.Models;

    /// <summary>
    /// Represents node with complete properties.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Node", Namespace = "http://schemas.vendor.example/2008/Core")]
    public class Node : IGetIdentifier<Int32>
    {
        /// <summary>
        /// Every data member with an Order uses Order = 1, so the data contract serializer writes
        /// them alphabetically by their Name values, not in declaration order. IPAddressGUID has no
        /// Order, so it is written before all of them. This field backs both the writable Id and
        /// the read-only ID.
        /// </summary>
        [DataMember(Name = "Id", Order = 1)]
        private int id;
        /// <summary>
        /// Name, Vendor and the IP address start as empty strings on a constructed node, but
        /// deserializers do not run field initializers, so a payload that lacks them leaves these
        /// fields null.
        /// </summary>
        [DataMember(Name = "Name", Order = 1)]
        private string name = string.Empty;
        [DataMember(Name = "Vendor", Order = 1)]
        private string vendor = String.Empty;
        /// <summary>
        /// The forward declared name of the node.
        /// </summary>
        [DataMember(Name = "IPAddress", Order = 1)]
        private string ipAddress = String.Empty;

        /// <summary>
        /// User prefered address family for resolving hostnames of DynamicIP nodes
        /// </summary>
        [DataMember(Name = "IPAddressResolution", Order = 1)]
        private AddressFamily ipAddressResolution = AddressFamily.InterNetwork;

        /// <summary>
        /// The optional IP address represented as System.Guid.
        /// </summary>
        [DataMember(Name="IPAddressGUID")]
        internal Guid? _ipAddressGUID = null;

        [DataMember(Name = "EngineID", Order = 1)]
        private int engineId;
        [DataMember(Name = "SnmpVersion", Order = 1)]
        private SNMPVersion snmpVersion;
        /// <summary>
        /// Unsigned, so the setter accepts any value from 0 to 4294967295; nothing in this class
        /// limits it to the port range.
        /// </summary>
        [DataMember(Name = "SnmpPort", Order = 1)]
        private UInt32 snmpPort;
        [DataMember(Name = "NodeSubType", Order = 1)]
        private NodeSubType nodeSubType;
        [DataMember(Name = "VendorIcon", Order = 1)]
        private string vendorIcon;
        /// <summary>
        /// The UnManaged flag and the UnManageFrom/UnManageUntil window are stored independently;
        /// this class neither checks that From precedes Until nor derives the flag from the current
        /// time.
        /// </summary>
        [DataMember(Name = "UnManaged", Order = 1)]
        private bool unManaged;
        [DataMember(Name = "UnManageFrom", Order = 1)]
        private DateTime unManageFrom;
        [DataMember(Name = "UnManageUntil", Order = 1)]
        private DateTime unManageUntil;
        /// <summary>
        /// Twelve float buffer counters follow: an hourly and a daily value for each of NoMem, Sm,
        /// Md, Bg, Lg and Hg. Each is a plain stored value with no link to the others.
        /// </summary>
        [DataMember(Name = "BufferNoMemThisHour", Order = 1)]
        private float bufferNoMemThisHour;
        [DataMember(Name = "BufferNoMemToday", Order = 1)]
        private float bufferNoMemToday;
        [DataMember(Name = "BufferSmMissThisHour", Order = 1)]
        private float bufferSmMissThisHour;
        [DataMember(Name = "BufferSmMissToday", Order = 1)]
        private float bufferSmMissToday;
        [DataMember(Name = "BufferMdMissThisHour", Order = 1)]
        private float bufferMdMissThisHour;
        [DataMember(Name = "BufferMdMissToday", Order = 1)]
        private float bufferMdMissToday;
        [DataMember(Name = "BufferBgMissThisHour", Order = 1)]
        private float bufferBgMissThisHour;
        [DataMember(Name = "BufferBgMissToday", Order = 1)]
        private float bufferBgMissToday;
        [DataMember(Name = "BufferLgMissThisHour", Order = 1)]
        private float bufferLgMissThisHour;
        [DataMember(Name = "BufferLgMissToday", Order = 1)]
        private float bufferLgMissToday;
        [DataMember(Name = "BufferHgMissThisHour", Order = 1)]
        private float bufferHgMissThisHour;
        [DataMember(Name = "BufferHgMissToday", Order = 1)]
        private float bufferHgMissToday;
        /// <summary>
        /// Stored on its own as an int and not computed from MemoryUsed and TotalMemory, so the
        /// three values can disagree if only some of them are set.
        /// </summary>
        [DataMember(Name = "PercentMemoryUsed", Order = 1)]
        private int percentMemoryUsed;
        [DataMember(Name = "TotalMemory", Order = 1)]
        private float totalMemory;
        [DataMember(Name = "MemoryUsed", Order = 1)]
        private float memoryUsed;
        /// <summary>
        /// CPU load and the four response-time values are shorts, so each holds at most 32767.
        /// </summary>
        [DataMember(Name = "CpuLoad", Order = 1)]
        private short cpuLoad;
        [DataMember(Name = "PercentLoss", Order = 1)]
        private float percentLoss;
        /// <summary>
        /// Current, average, minimum and maximum response times are independent fields; nothing
        /// enforces Min &lt;= Avg &lt;= Max.
        /// </summary>
        [DataMember(Name = "ResponseTime", Order = 1)]
        private short responseTime;
        [DataMember(Name = "AvgResponseTime", Order = 1)]
        private short avgResponseTime;
        [DataMember(Name = "MinResponseTime", Order = 1)]
        private short minResponseTime;
        [DataMember(Name = "MaxResponseTime", Order = 1)]
        private short maxResponseTime;
        /// <summary>
        /// NextRediscovery and NextPoll are stored as given; no property here advances them from
        /// the intervals.
        /// </summary>
        [DataMember(Name = "NextRediscovery", Order = 1)]
        private DateTime nextRediscovery;
        [DataMember(Name = "Allow64BitCounters", Order = 1)]
        private bool allow64BitCounters;
        /// <summary>
        /// Kept as a bare int with no unit conversion, unlike StatCollection and PollInterval,
        /// which are TimeSpans with int wrappers.
        /// </summary>
        [DataMember(Name = "RediscoveryInterval", Order = 1)]
        private int rediscoveryInterval;
        /// <summary>
        /// Exposed in whole minutes through StatCollectionInt.
        /// </summary>
        [DataMember(Name = "StatCollection", Order = 1)]
        private TimeSpan statCollection;
        [DataMember(Name = "NextPoll", Order = 1)]
        private DateTime nextPoll;
        /// <summary>
        /// Exposed in whole seconds through PollIntervalInt, so the two int wrappers use different
        /// units.
        /// </summary>
        [DataMember(Name = "PollInterval", Order = 1)]
        private TimeSpan pollInterval;
        /// <summary>
        /// Custom properties for node
        /// </summary>
        [DataMember(Name = "CustomProperties", Order = 1)]
        private Dictionary<string, object> customProperties = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
        [DataMember(Name = "Severity", Order = 1)]
        private int severity;
        [DataMember(Name = "GroupStatus", Order = 1)]
        private string groupStatus;
        [DataMember(Name = "StatusDescription", Order = 1)]
        private string statusDescription;
        [DataMember(Name = "Status", Order = 1)]
        private string status;
        [DataMember(Name = "CustomStatus", Order = 1)]
        private bool customStatus;
        [DataMember(Name = "IOSImage", Order = 1)]
        private string iosImage;
        [DataMember(Name = "IOSVersion", Order = 1)]
        private string iosVersion;
        [DataMember(Name = "LastBoot", Order = 1)]
        private DateTime lastBoot;
        [DataMember(Name = "Contact", Order = 1)]
        private string contact;
        [DataMember(Name = "MachineType", Order = 1)]
        private string machineType;
        [DataMember(Name = "SysObjectID", Order = 1)]
        private string sysObjectID;
        [DataMember(Name = "SNMPV2Only", Order = 1)]
        private bool snmpV2Only;
        /// <summary>
        /// Controls whether IpAddressResolution's setter writes anything, and setting it to false
        /// through DynamicIP also deletes the stored resolution preference.
        /// </summary>
        [DataMember(Name = "DynamicIP", Order = 1)]
        private bool dynamicIP;
        [DataMember(Name = "Caption", Order = 1)]
        private string caption;
        /// <summary>
        /// Controls whether TopologyPollInterval may be stored. A non-SNMP value assigned through
        /// ObjectSubType removes any stored interval.
        /// </summary>
        [DataMember(Name = "ObjectSubType", Order = 1)]
        private string objectSubType;
        [DataMember(Name = "DNS", Order = 1)]
        private string dns;
        [DataMember(Name = "SystemUpTime", Order = 1)]
        private float systemUpTime;
        [DataMember(Name = "Description", Order = 1)]
        private string description;
        [DataMember(Name = "Location", Order = 1)]
        private string location;
        /// <summary>
        /// Raw flag. The UnPluggable getter masks it to false for SNMP-subtype nodes, while
        /// ToString prints this raw value.
        /// </summary>
        [DataMember(Name = "UnPluggable", Order = 1)]
        private bool unPluggable;
        [DataMember(Name = "SysName", Order = 1)]
        private string sysName;
        
        // The name of the node property storage to preferred IP address resolution of DynamicIP node
        public const string IPResolutionSettingName = "Core.PreferredAddressFamilyForDhcp";

        /// <summary>
        /// Credentials, pollers, interfaces and volumes start as empty objects on a constructed
        /// node, but their setters accept null.
        /// </summary>
        [DataMember(Name = "WMICredentials", Order = 1)]
        private WmiCredentials wmiCredentials = new WmiCredentials();

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers add and remove custom
        /// properties in place and there is no setter. Keys match case-insensitively under the
        /// invariant culture, so "Site" and "SITE" name the same entry.
        /// </summary>
        public IDictionary<string, object> CustomProperties
        {
            get { return this.customProperties; }
        }

        /// <summary>
        /// Runs after the serializer has filled the fields. Deserializers do not run constructors
        /// or field initializers, so the dictionary can arrive with a default, case-sensitive
        /// comparer, and this callback replaces it with a case-insensitive copy.
        /// </summary>
        [OnDeserialized]
        private void RestoreCustomPropertiesComparer(StreamingContext context)
        {
            // A payload carrying a null dictionary leaves the field null, and CustomProperties
            // then returns null.
            if (customProperties != null)
            {
                // Binary deserialization fills the dictionary only in its own callback, which runs
                // after this one; run it first so there are entries to copy.
                customProperties.OnDeserialization(this);
                // Copying into a fresh dictionary is the only way to change the comparer. If the
                // payload holds two keys that differ only by case, such as "Site" and "site", this
                // constructor throws ArgumentException and deserialization fails.
                customProperties = new Dictionary<string, object>(customProperties, StringComparer.InvariantCultureIgnoreCase);
            }
        }
        /// <summary>
        /// Node settings which influence node behavior
        /// </summary>

        [DataMember(Name = "NodeSettings", Order = 1)]
        private Dictionary<string, string> nodeSettings = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Node settings which influence node behavior
        /// </summary>
        public IDictionary<string, string> NodeSettings
        {
            // Live dictionary, shared with callers in the same way as CustomProperties. It holds
            // the values behind IpAddressResolution, TopologyPollInterval and WebBrowseTemplate
            // under this class's key constants, so writing those keys directly changes what those
            // properties return.
            get { return this.nodeSettings; }
        }

        /// <summary>
        /// GetVolumeByIndex and GetInterfaceByIndex check their collections for null before
        /// scanning, because these setters accept null.
        /// </summary>
        [DataMember(Name = "SNMPReadOnlyCredentials", Order = 1)]
        private SnmpCredentials readOnlyCredentials = new SnmpCredentials();
        [DataMember(Name = "SNMPReadWriteCredentials", Order = 1)]
        private SnmpCredentials readWriteCredentials = new SnmpCredentials();
        [DataMember(Name = "CustomPollers", Order = 1)]
        private CustomPollers customPollers = new CustomPollers();
        [DataMember(Name = "Interfaces", Order = 1)]
        private Interfaces interfaces = new Interfaces();
        [DataMember(Name = "Volumes", Order = 1)]
        private Volumes volumes = new Volumes();
        [DataMember(Name = "VirtualMachinesCount", Order = 1)]
        private int virtualMachinesCount;
        /// <summary>
        /// BlockUntil, the two custom poller timestamps and LastSync are plain DateTimes that hold
        /// default(DateTime) until assigned.
        /// </summary>
        [DataMember(Name = "BlockUntil", Order = 1)]
        private DateTime blockUntil;
        [DataMember(Name = "CustomPollerLastStatisticsPoll", Order = 1)]
        private DateTime customPollerLastStatisticsPoll;
        [DataMember(Name = "CustomPollerLastStatisticsPollSuccess", Order = 1)]
        private DateTime customPollerLastStatisticsPollSuccess;
        [DataMember(Name = "LastSync", Order = 1)]
        private DateTime lastSync;
        [DataMember(Name = "StatusLED", Order = 1)]
        private string statusLED;
        [DataMember(Name = "EntityType", Order = 1)]
        private string entityType;
        [DataMember(Name = "ChildStatus", Order = 1)]
        private int childStatus;
        [DataMember(Name = "IsServer", Order = 1)]
        private bool isServer;
        /// <summary>
        /// Defines the different common network node types like routers, switches and firewalls.
        /// </summary>
        [DataMember(Name = "Category", Order = 1)]
        private NodeCategory? category;
        /// <summary>
        /// Defines the special network node category to represent vendor and/or device specifics which don't fit into the common network node types.
        /// </summary>
        [DataMember(Name = "CustomCategory", Order = 1)]
        private NodeCategory? customCategory;
        /// <summary>
        /// The polled status.
        /// </summary>
        [DataMember(Name = "PolledStatus", Order = 1)]
        private int polledStatus;

        /// <summary>
        /// Username/password for WMI polling
        /// </summary>
        public WmiCredentials WmiCredential
        {
            // The setter accepts null, and ToString prints whatever object is held here.
            get { return this.wmiCredentials; }
            set { this.wmiCredentials = value; }
        }

        /// <summary>
        /// The optional read-only community string for snmp1 and snmp2c polling 
        /// OR
        /// The optional authentication username, used with snmp3 polling
        /// </summary>
        public SnmpCredentials ReadOnlyCredentials
        {
            // Nothing in this class checks the read-only or read-write credentials against
            // SNMPVersion.
            get { return this.readOnlyCredentials; }
            set { this.readOnlyCredentials = value; }
        }

        /// <summary>
        /// The optional read-write community string, used with snmp1 and snmp2c
        /// OR
        /// The optional privacy (encryption) username, used with snmp3 polling
        /// </summary>
        public SnmpCredentials ReadWriteCredentials
        {
            get { return this.readWriteCredentials; }
            set { this.readWriteCredentials = value; }
        }

        /// <summary>
        /// Interfaces collected when the node was last polled
        /// </summary>
        public Interfaces Interfaces
        {
            // Replacing the collection swaps the instance seen by GetInterfaceByIndex,
            // InterfacesArray and ToString, and null is accepted.
            get { return this.interfaces; }
            set { this.interfaces = value; }
        }

        /// <summary>
        /// Interfaces collected when the node was last polled, as an array
        /// </summary>
        public Interface[] InterfacesArray
        {
            // Calls ToArray on the current collection on every read instead of caching a result.
            get { return this.interfaces.ToArray(); }
        }

        /// <summary>
        /// Node's custom pollers
        /// </summary>
        public CustomPollers CustomPollers
        {
            get { return this.customPollers; }
            set { this.customPollers = value; }
        }

        /// <summary>
        /// Volumes collected when the node was last polled
        /// </summary>
        public Volumes Volumes
        {
            get { return this.volumes; }
            set { this.volumes = value;}
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            // Same field as the read-only ID, so writing Id changes ID.
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The forward declared name of the node.
        /// </summary>
        /// 
        [NetworkObjectDisplay(Caption = "IP Address")]
        public string IpAddress
        {
            // Returns the string exactly as assigned. It can be a hostname rather than a literal
            // address, and IpAddressType treats a hostname as IPv4.
            get { return this.ipAddress; }
            set
            {
                // Null clears the GUID, so the two fields agree that there is no address.
                if (value == null)
                {
                    this._ipAddressGUID = null;
                } 
                else
                {
                    // The conversion runs before either field changes, so if it throws, the node
                    // keeps both its old address and its old GUID.
                    SqlGuid ipaddressGUID = CommonHelper.IPtoSqlGuid(value);
                    // When CommonHelper reports SqlGuid.Null, no GUID is stored but the string is
                    // still kept. IPAddressGUID can therefore be Null while IpAddress is not null.
                    if (!ipaddressGUID.IsNull)
                    {
                        this._ipAddressGUID = ipaddressGUID.Value;
                    }
                    else
                    {
                        this._ipAddressGUID = null;
                    }
                }
                // Assigned last, after the GUID is settled. Writing the internal _ipAddressGUID
                // field directly skips this pairing.
                this.ipAddress = value;
            }
        }

        [NetworkObjectDisplay(Caption = "IP Address Type")]
        public AddressFamily IpAddressType
        {
            get
            {
                IPAddress addr;
                if (IPAddress.TryParse(ipAddress, out addr))
                {
                    return addr.AddressFamily;
                }
                return AddressFamily.InterNetwork;
            }
        }

        /// <summary>
        /// Read-only SqlGuid view of the cached GUID, for callers that need a database null rather
        /// than a nullable Guid.
        /// </summary>
        public SqlGuid IPAddressGUID
        {
            get 
            {
                // With no cached value the result is SqlGuid.Null, whose IsNull is true.
                if (this._ipAddressGUID.HasValue)
                {
                    return new SqlGuid(this._ipAddressGUID.Value);
                }
                else
                {
                    return System.Data.SqlTypes.SqlGuid.Null;
                }
            }
        }

        [NetworkObjectDisplay(Caption = "IP Address Resolution")]
        public AddressFamily IpAddressResolution
        {
            get 
            {
                // A stored setting takes priority over the field. A setting loaded through
                // NodeSettings or PopulateNodeSettings therefore wins even when DynamicIP is
                // false.
                if (NodeSettings.ContainsKey(IPResolutionSettingName))
                {
                    // Only the exact string "6" selects IPv6, because Equals compares ordinally.
                    // "4", " 6", an empty string or any other text gives InterNetwork.
                    return NodeSettings[IPResolutionSettingName].Equals("6") ? 
                        AddressFamily.InterNetworkV6 : 
                        AddressFamily.InterNetwork;
                }
                
                // Reached only when no setting exists. The setter never writes this field, so it
                // keeps InterNetwork unless a payload set it.
                return ipAddressResolution; 
            }
            set
            {
                // On a node that is not DynamicIP the assignment is ignored and the getter keeps
                // returning its previous result, so set DynamicIP to true first.
                if (this.DynamicIP)
                {
                    // Stored as "6" for InterNetworkV6 and "4" for every other family, which
                    // matches the getter's test.
                    NodeSettings[IPResolutionSettingName] = value == AddressFamily.InterNetworkV6 ? "6" : "4";
                }
            }
        }

        [NetworkObjectDisplay(Caption = "Description")]
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        [NetworkObjectDisplay(Caption = "Location")]
        public string Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        [NetworkObjectDisplay(Caption = "SNMP Version")]
        public SNMPVersion SNMPVersion
        {
            get { return this.snmpVersion; }
            set { this.snmpVersion = value; }
        }

        [NetworkObjectDisplay(Caption = "Machine Type")]
        public string MachineType
        {
            get { return this.machineType; }
            set { this.machineType = value; }
        }

        [NetworkObjectDisplay(Caption = "IsServer")]
        public bool IsServer
        {
            get { return this.isServer; }
            set { this.isServer = value; }
        }

        [NetworkObjectDisplay(Caption = "DNS")]
        public string DNS
        {
            get { return this.dns; }
            set { this.dns = value; }
        }

        [NetworkObjectDisplay(Caption = "Name")]
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [NetworkObjectDisplay(Caption = "Vendor")]
        public string Vendor
        {
            get { return this.vendor; }
            set { this.vendor = value; }
        }

        [NetworkObjectDisplay(Caption = "SysName")]
        public string SysName
        {
            get { return this.sysName; }
            set { this.sysName = value; }
        }

        [NetworkObjectDisplay(Caption = "Engine ID")]
        public int EngineID
        {
            get { return this.engineId; }
            set { this.engineId = value; }
        }

        [NetworkObjectDisplay(Caption = "SNMPPort")]
        public UInt32 SNMPPort
        {
            get { return this.snmpPort; }
            set { this.snmpPort = value; }
        }

        public string VendorIcon
        {
            get { return this.vendorIcon; }
            set { this.vendorIcon = value; }
        }

        public string EntityType
        {
            get { return this.entityType; }
            set { this.entityType = value; }
        }

        public NodeSubType NodeSubType
        {
            get { return this.nodeSubType; }
            set { this.nodeSubType = value; }
        }

        public int ChildStatus
        {
            get { return this.childStatus; }
            set { this.childStatus = value; }
        }

        [NetworkObjectDisplay(Caption = "DynamicIP")]
        public bool DynamicIP
        {
            get { return this.dynamicIP; }
            set
            {
                // Turning DynamicIP off deletes the stored preference, so IpAddressResolution
                // falls back to the field. Turning it back on leaves NodeSettings untouched and
                // does not restore the old choice.
                if(!value && NodeSettings.ContainsKey(IPResolutionSettingName))
                    NodeSettings.Remove(IPResolutionSettingName);
                this.dynamicIP = value;
            }
        }

        [NetworkObjectDisplay(Caption = "SNMPV2Only")]
        public bool SNMPV2Only
        {
            get { return this.snmpV2Only; }
            set { this.snmpV2Only = value; }
        }

        [NetworkObjectDisplay(Caption = "Percent Memory Used")]
        public int PercentMemoryUsed
        {
            get { return this.percentMemoryUsed; }
            set { this.percentMemoryUsed = value; }
        }

        [NetworkObjectDisplay(Caption = "Total Memory")]
        public float TotalMemory
        {
            get { return this.totalMemory; }
            set { this.totalMemory = value; }
        }

        [NetworkObjectDisplay(Caption = "Next Poll")]
        public DateTime NextPoll
        {
            get { return nextPoll; }
            set { nextPoll = value; }
        }

        [NetworkObjectDisplay(Caption = "Stat Collection")]
        public TimeSpan StatCollection
        {
            get { return statCollection; }
            set { statCollection = value; }
        }

        public int StatCollectionInt
        {
            get
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even. A 90-second
                // span (1.5 minutes) reads as 2, and a 150-second span (2.5 minutes) also reads as
                // 2. Spans beyond the int range of minutes throw OverflowException.
                return System.Convert.ToInt32(this.StatCollection.TotalMinutes);
            }
            set
            {
                // The TimeSpan arguments are days, hours, minutes and seconds, so 90 becomes
                // 01:30:00. Negative input gives a negative span, and nothing rejects it.
                this.StatCollection = new TimeSpan(0, 0, value, 0);
            }
        }

        [NetworkObjectDisplay(Caption = "Rediscovery Interval")]
        public int RediscoveryInterval
        {
            get { return rediscoveryInterval; }
            set { rediscoveryInterval = value; }
        }

        [NetworkObjectDisplay(Caption = "Allow 64Bit Counters")]
        public bool Allow64BitCounters
        {
            get { return allow64BitCounters; }
            set { allow64BitCounters = value; }
        }

        [NetworkObjectDisplay(Caption = "Next Rediscovery")]
        public DateTime NextRediscovery
        {
            get { return nextRediscovery; }
            set { nextRediscovery = value; }
        }

        [NetworkObjectDisplay(Caption = "Max Response Time")]
        public short MaxResponseTime
        {
            get { return maxResponseTime; }
            set { maxResponseTime = value; }
        }

        [NetworkObjectDisplay(Caption = "Min Response Time")]
        public short MinResponseTime
        {
            get { return minResponseTime; }
            set { minResponseTime = value; }
        }

        [NetworkObjectDisplay(Caption = "Avg Response Time")]
        public short AvgResponseTime
        {
            get { return avgResponseTime; }
            set { avgResponseTime = value; }
        }

        [NetworkObjectDisplay(Caption = "Response Time")]
        public short ResponseTime
        {
            get { return responseTime; }
            set { responseTime = value; }
        }

        [NetworkObjectDisplay(Caption = "Percent Loss")]
        public float PercentLoss
        {
            get { return percentLoss; }
            set { percentLoss = value; }
        }

        [NetworkObjectDisplay(Caption = "CPU Load")]
        public short CPULoad
        {
            get { return cpuLoad; }
            set { cpuLoad = value; }
        }

        [NetworkObjectDisplay(Caption = "Memory Used")]
        public float MemoryUsed
        {
            get { return memoryUsed; }
            set { memoryUsed = value; }
        }

        [NetworkObjectDisplay(Caption = "Poll Interval")]
        public TimeSpan PollInterval
        {
            get { return pollInterval; }
            set { pollInterval = value; }
        }

        public int PollIntervalInt
        {
            get
            {
                // Whole seconds with the same ties-to-even rounding: 2.5 seconds reads as 2 and
                // 3.5 seconds as 4.
                return System.Convert.ToInt32(this.PollInterval.TotalSeconds);
            }
            set
            {
                // The value goes into the seconds slot, so 90 becomes 00:01:30, whereas in
                // StatCollectionInt 90 means ninety minutes.
                this.PollInterval = new TimeSpan(0, 0, 0, value);
            }
        }

        /// <summary>
        /// NodeSettings key holding the per-node topology poll interval as text in minutes.
        /// </summary>
        public const string TopologyPollIntervalSettingName = "Core.TopologyPollInterval";

        /// <summary>
        /// Overriding topology poll intervall value for node. Has higher priority then TopologyPollInterval setting
        /// </summary>
        /// <remarks>This value is only used in SNMP type nodes</remarks>
        [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
        [NetworkObjectDisplay(Caption = "Topology Poll Interval")]
        public TimeSpan TopologyPollInterval
        {
            get
            {
                int interval;
                // A missing key or text that is not a whole number, such as "abc" or "7.5", falls
                // back to 30 minutes, while "45" reads as 45 minutes.
                return NodeSettings.ContainsKey(TopologyPollIntervalSettingName)
                && int.TryParse(NodeSettings[TopologyPollIntervalSettingName], out interval)
                    ? TimeSpan.FromMinutes(interval)
                    : TimeSpan.FromMinutes(30);
            }
            set
            {
                // The value is stored only when ObjectSubType is null, empty or "SNMP" in any
                // casing; for other subtypes the assignment is dropped without error, so set
                // ObjectSubType before this property. The value is written as its TotalMinutes
                // text, so 45 minutes becomes "45".
                if (string.IsNullOrEmpty(ObjectSubType) || ObjectSubType.Equals("SNMP", StringComparison.OrdinalIgnoreCase))
                    NodeSettings[TopologyPollIntervalSettingName] = value.TotalMinutes.ToString();
            }
        }

        /// <summary>
        /// Overriding topology poll intervall value for node. Has higher priority then TopologyPollInterval setting
        /// </summary>
        /// <remarks>This value is only used in SNMP type nodes</remarks>
        [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
        public int TopologyPollIntervallInt
        {
            get
            {
                // The getter yields only whole minutes, so this conversion never rounds.
                return System.Convert.ToInt32(this.TopologyPollInterval.TotalMinutes);
            }
            set
            {
                // 90 becomes 01:30:00 and then passes through TopologyPollInterval's setter, so
                // the same ObjectSubType gate applies.
                this.TopologyPollInterval = new TimeSpan(0, 0, value, 0);
            }
        }

        /// <summary>
        /// NodeSettings key for WebBrowseTemplate.
        /// </summary>
        public const string WebBrowseSettingName = "Core.WebBrowseTemplate";

        public const string StatusRollupModeSettingName = "Core.StatusRollupMode";

        /// <summary>
        /// Template used when browsing node using WebBrowse action 
        /// </summary>
        public string WebBrowseTemplate
        {
            get
            {
                // A node without its own entry uses the shared CoreConstants.WebBrowseTemplate
                // default.
                return
                NodeSettings.ContainsKey(WebBrowseSettingName)
                ? NodeSettings[WebBrowseSettingName]
                : CoreConstants.WebBrowseTemplate;
            }
            set
            {
                // The entry is always written, null included. Once the key exists the getter
                // returns the stored value, even null, instead of the default, and only removing
                // the key from NodeSettings brings the default back.
                this.NodeSettings[WebBrowseSettingName] = value;
            }
        }

        [NetworkObjectDisplay(Caption = "Severity")]
        public int Severity
        {
            get { return severity; }
            set { severity = value; }
        }

        [NetworkObjectDisplay(Caption = "Group Status")]
        public string GroupStatus
        {
            get { return groupStatus; }
            set { groupStatus = value; }
        }

        [NetworkObjectDisplay(Caption = "Status Description")]
        public string StatusDescription
        {
            get { return statusDescription; }
            set { statusDescription = value; }
        }

        [NetworkObjectDisplay(Caption = "Status")]
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        [NetworkObjectDisplay(Caption = "CustomStatus")]
        public bool CustomStatus
        {
            get { return this.customStatus; }
            set { this.customStatus = value; }
        }

        [NetworkObjectDisplay(Caption = "IOS Image")]
        public string IOSImage
        {
            get { return iosImage; }
            set { iosImage = value; }
        }

        [NetworkObjectDisplay(Caption = "IOS Version")]
        public string IOSVersion
        {
            get { return iosVersion; }
            set { iosVersion = value; }
        }

        [NetworkObjectDisplay(Caption = "Contact")]
        public string Contact
        {
            get { return contact; }
            set { contact = value; }
        }

        [NetworkObjectDisplay(Caption = "SysObjectID")]
        public string SysObjectID
        {
            get { return sysObjectID; }
            set { sysObjectID = value; }
        }

        [NetworkObjectDisplay(Caption = "UnManage From")]
        public DateTime UnManageFrom
        {
            get { return unManageFrom; }
            set { unManageFrom = value; }
        }

        public float BufferHgMissToday
        {
            get { return bufferHgMissToday; }
            set { bufferHgMissToday = value; }
        }

        [NetworkObjectDisplay(Caption = "UnManage Until")]
        public DateTime UnManageUntil
        {
            get { return unManageUntil; }
            set { unManageUntil = value; }
        }

        public float BufferNoMemThisHour
        {
            get { return bufferNoMemThisHour; }
            set { bufferNoMemThisHour = value; }
        }

        [NetworkObjectDisplay(Caption = "Caption")]
        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        [NetworkObjectDisplay(Caption = "ObjectSubType")]
        public string ObjectSubType
        {
            get { return this.objectSubType; }
            set
            {
                // Only a non-empty, non-SNMP subtype drops the stored topology interval; assigning
                // null, "" or "snmp" keeps it.
                if (!string.IsNullOrEmpty(value)
                && !value.Equals("SNMP", StringComparison.OrdinalIgnoreCase)
                && NodeSettings.ContainsKey(TopologyPollIntervalSettingName))
                    NodeSettings.Remove(TopologyPollIntervalSettingName);
                this.objectSubType = value;
            }
        }

        [NetworkObjectDisplay(Caption = "UnPluggable")]
        public bool UnPluggable
        {
            get
            {
                // SNMP-subtype nodes always report false whatever the stored flag says; other
                // subtypes return the stored flag.
                if (NodeSubType == NodeSubType.SNMP) return false;
                return unPluggable;
            }
            set { unPluggable = value; }
        }

        [NetworkObjectDisplay(Caption = "UnManaged")]
        public bool UnManaged
        {
            get { return unManaged; }
            set { unManaged = value; }
        }

        [NetworkObjectDisplay(Caption = "Last Boot")]
        public DateTime LastBoot
        {
            get { return lastBoot; }
            set { lastBoot = value; }
        }

        [NetworkObjectDisplay(Caption = "SystemUp Time")]
        public float SystemUpTime
        {
            get { return systemUpTime; }
            set { systemUpTime = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer no Memory Today")]
        public float BufferNoMemToday
        {
            get { return bufferNoMemToday; }
            set { bufferNoMemToday = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Sm Miss This Hour")]
        public float BufferSmMissThisHour
        {
            get { return bufferSmMissThisHour; }
            set { bufferSmMissThisHour = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Sm Miss Today")]
        public float BufferSmMissToday
        {
            get { return bufferSmMissToday; }
            set { bufferSmMissToday = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Md Miss This Hour")]
        public float BufferMdMissThisHour
        {
            get { return bufferMdMissThisHour; }
            set { bufferMdMissThisHour = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Md Miss Today")]
        public float BufferMdMissToday
        {
            get { return bufferMdMissToday; }
            set { bufferMdMissToday = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Bg Miss This Hour")]
        public float BufferBgMissThisHour
        {
            get { return bufferBgMissThisHour; }
            set { bufferBgMissThisHour = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Bg Miss Today")]
        public float BufferBgMissToday
        {
            get { return bufferBgMissToday; }
            set { bufferBgMissToday = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Lg Miss This Hour")]
        public float BufferLgMissThisHour
        {
            get { return bufferLgMissThisHour; }
            set { bufferLgMissThisHour = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Lg Miss Today")]
        public float BufferLgMissToday
        {
            get { return bufferLgMissToday; }
            set { bufferLgMissToday = value; }
        }

        [NetworkObjectDisplay(Caption = "Buffer Hg Miss This Hour")]
        public float BufferHgMissThisHour
        {
            get { return bufferHgMissThisHour; }
            set { bufferHgMissThisHour = value; }
        }

        [NetworkObjectDisplay(Caption = "Blocked until")]
        public DateTime BlockUntil
        {
            get { return blockUntil; }
            set { blockUntil = value; }
        }

        [NetworkObjectDisplay(Caption = "Custom Poller Last Statistics Poll")]
        public DateTime CustomPollerLastStatisticsPoll
        {
            get { return customPollerLastStatisticsPoll; }
            set { customPollerLastStatisticsPoll = value; }
        }

        [NetworkObjectDisplay(Caption = "Custom Poller Last Statistics Poll Success")]
        public DateTime CustomPollerLastStatisticsPollSuccess
        {
            get { return customPollerLastStatisticsPollSuccess; }
            set { customPollerLastStatisticsPollSuccess = value; }
        }

        [NetworkObjectDisplay(Caption = "Last Sync")]
        public DateTime LastSync
        {
            get { return lastSync; }
            set { lastSync = value; }
        }

        [NetworkObjectDisplay(Caption = "Status LED")]
        public string StatusLED
        {
            get { return statusLED; }
            set { statusLED = value; }
        }

        public NodeCategory? CustomCategory
        {
            get { return this.customCategory; }
            set { this.customCategory = value; }
        }

        public NodeCategory? Category
        {
            get { return this.category; }
            set { this.category = value; }
        }

        public int PolledStatus
        {
            get { return this.polledStatus; }
            set { this.polledStatus = value; }
        }

        [DataMember(Name = "IsCortexAssigned", Order = 1)]
        private bool _isCortexAssigned = false;
        public bool IsCortexAssigned
        {
          get { return _isCortexAssigned; }
          set { _isCortexAssigned = value; }
        }
 
        /// <summary>
        /// Returns volume by volumeIndex. Null if not found
        /// </summary>
        public Volume GetVolumeByIndex(int index)
        {
            // The null test uses the property and the count uses the field, but both refer to the
            // same object. The linear scan returns the first volume whose VolumeIndex matches, or
            // null when the collection is null, empty or has no match. When indexes repeat, later
            // entries are never returned.
            if (this.Volumes != null && volumes.Count > 0)
            {
                foreach (var volume in this.Volumes)
                {
                    if (volume.VolumeIndex == index)
                    {
                        return volume;
                    }
                }
            }
            return null;
        }

        public void PopulateNodeSettings(IDictionary<string, string> settings)
        {
            // Merges rather than replaces: keys that match case-insensitively are overwritten, and
            // keys absent from the input stay. A null argument makes the foreach throw
            // NullReferenceException.
            foreach (var setting in settings)
            {
                // Writes the field directly, so these entries skip the DynamicIP and ObjectSubType
                // checks the property setters apply. For example, a resolution setting can be
                // stored for a non-dynamic node, and IpAddressResolution will honour it.
                this.nodeSettings[setting.Key] = setting.Value;
            }
        }

        public Interface GetInterfaceByIndex(int index)
        {
            // Same lookup as GetVolumeByIndex, matching on InterfaceIndex. It returns the first
            // match, or null for a null or empty collection or no match.
            if (this.Interfaces != null && this.Interfaces.Count > 0)
            {
                foreach (var iface in this.Interfaces)
                {
                    if (iface.InterfaceIndex == index)
                    {
                        return iface;
                    }
                }
            }
            return null;
        }

        public Node Clone()
        {
            // MemberwiseClone copies each field's value, so value fields and strings are
            // independent. The clone shares the same dictionaries, credentials and collections, so
            // adding an entry to clone.NodeSettings also changes the original.
            return (Node)this.MemberwiseClone();
        }

        public int ID
        {
            // Read-only alias over the same field as Id.
            get { return id; }
        }

        /// <summary>
        /// Muliline string representation of object 
        /// </summary>
        public override string ToString()
        {
            // Prints raw fields rather than property results, one name:value pair per line. Text
            // fields are wrapped in single quotes, so an empty string shows as ''.
            StringBuilder builder = new StringBuilder("Node:");
            builder.AppendLine();
            builder.AppendFormat("Id:{0}", id);
            builder.AppendLine();
            builder.AppendFormat("Name:'{0}'", name);
            builder.AppendLine();
            builder.AppendFormat("Vendor:'{0}'", vendor);
            builder.AppendLine();
            builder.AppendFormat("IpAddress:'{0}'", ipAddress);
            builder.AppendLine();
            // Prints the field, so a resolution preference held in NodeSettings does not appear
            // here.
            builder.AppendFormat("IpAddressResolution:{0}", ipAddressResolution);
            builder.AppendLine();
            // A null GUID prints as nothing after the colon, as does any other null argument to
            // AppendFormat, including null categories and credentials.
            builder.AppendFormat("_ipAddressGUID:{0}", _ipAddressGUID);
            builder.AppendLine();
            builder.AppendFormat("EngineId:{0}", engineId);
            builder.AppendLine();
            builder.AppendFormat("SnmpVersion:{0}", snmpVersion);
            builder.AppendLine();
            builder.AppendFormat("SnmpPort:{0}", snmpPort);
            builder.AppendLine();
            builder.AppendFormat("NodeSubType:{0}", nodeSubType);
            builder.AppendLine();
            builder.AppendFormat("VendorIcon:'{0}'", vendorIcon);
            builder.AppendLine();
            builder.AppendFormat("UnManaged:{0}", unManaged);
            builder.AppendLine();
            builder.AppendFormat("UnManageFrom:{0}", unManageFrom);
            builder.AppendLine();
            builder.AppendFormat("UnManageUntil:{0}", unManageUntil);
            builder.AppendLine();
            builder.AppendFormat("BufferNoMemThisHour:{0}", bufferNoMemThisHour);
            builder.AppendLine();
            builder.AppendFormat("BufferNoMemToday:{0}", bufferNoMemToday);
            builder.AppendLine();
            builder.AppendFormat("BufferSmMissThisHour:{0}", bufferSmMissThisHour);
            builder.AppendLine();
            builder.AppendFormat("BufferSmMissToday:{0}", bufferSmMissToday);
            builder.AppendLine();
            builder.AppendFormat("BufferMdMissThisHour:{0}", bufferMdMissThisHour);
            builder.AppendLine();
            builder.AppendFormat("BufferMdMissToday:{0}", bufferMdMissToday);
            builder.AppendLine();
            builder.AppendFormat("BufferBgMissThisHour:{0}", bufferBgMissThisHour);
            builder.AppendLine();
            builder.AppendFormat("BufferBgMissToday:{0}", bufferBgMissToday);
            builder.AppendLine();
            builder.AppendFormat("BufferLgMissThisHour:{0}", bufferLgMissThisHour);
            builder.AppendLine();
            builder.AppendFormat("BufferLgMissToday:{0}", bufferLgMissToday);
            builder.AppendLine();
            builder.AppendFormat("BufferHgMissThisHour:{0}", bufferHgMissThisHour);
            builder.AppendLine();
            builder.AppendFormat("BufferHgMissToday:{0}", bufferHgMissToday);
            builder.AppendLine();
            builder.AppendFormat("PercentMemoryUsed:{0}", percentMemoryUsed);
            builder.AppendLine();
            builder.AppendFormat("TotalMemory:{0}", totalMemory);
            builder.AppendLine();
            builder.AppendFormat("MemoryUsed:{0}", memoryUsed);
            builder.AppendLine();
            builder.AppendFormat("CpuLoad:{0}", cpuLoad);
            builder.AppendLine();
            builder.AppendFormat("PercentLoss:{0}", percentLoss);
            builder.AppendLine();
            builder.AppendFormat("ResponseTime:{0}", responseTime);
            builder.AppendLine();
            builder.AppendFormat("AvgResponseTime:{0}", avgResponseTime);
            builder.AppendLine();
            builder.AppendFormat("MinResponseTime:{0}", minResponseTime);
            builder.AppendLine();
            builder.AppendFormat("MaxResponseTime:{0}", maxResponseTime);
            builder.AppendLine();
            builder.AppendFormat("NextRediscovery:{0}", nextRediscovery);
            builder.AppendLine();
            builder.AppendFormat("Allow64BitCounters:{0}", allow64BitCounters);
            builder.AppendLine();
            builder.AppendFormat("RediscoveryInterval:{0}", rediscoveryInterval);
            builder.AppendLine();
            builder.AppendFormat("StatCollection:{0}", statCollection);
            builder.AppendLine();
            builder.AppendFormat("NextPoll:{0}", nextPoll);
            builder.AppendLine();
            builder.AppendFormat("PollInterval:{0}", pollInterval);
            builder.AppendLine();
            builder.AppendFormat("Severity:{0}", severity);
            builder.AppendLine();
            builder.AppendFormat("GroupStatus:'{0}'", groupStatus);
            builder.AppendLine();
            builder.AppendFormat("StatusDescription:'{0}'", statusDescription);
            builder.AppendLine();
            builder.AppendFormat("Status:'{0}'", status);
            builder.AppendLine();
            builder.AppendFormat("IosImage:'{0}'", iosImage);
            builder.AppendLine();
            builder.AppendFormat("IosVersion:'{0}'", iosVersion);
            builder.AppendLine();
            builder.AppendFormat("LastBoot:{0}", lastBoot);
            builder.AppendLine();
            builder.AppendFormat("Contact:'{0}'", contact);
            builder.AppendLine();
            builder.AppendFormat("MachineType:'{0}'", machineType);
            builder.AppendLine();
            builder.AppendFormat("SysObjectID:'{0}'", sysObjectID);
            builder.AppendLine();
            builder.AppendFormat("SnmpV2Only:{0}", snmpV2Only);
            builder.AppendLine();
            builder.AppendFormat("DynamicIP:{0}", dynamicIP);
            builder.AppendLine();
            builder.AppendFormat("Caption:'{0}'", caption);
            builder.AppendLine();
            builder.AppendFormat("ObjectSubType:'{0}'", objectSubType);
            builder.AppendLine();
            builder.AppendFormat("Dns:'{0}'", dns);
            builder.AppendLine();
            builder.AppendFormat("SystemUpTime:{0}", systemUpTime);
            builder.AppendLine();
            builder.AppendFormat("Description:'{0}'", description);
            builder.AppendLine();
            builder.AppendFormat("Location:'{0}'", location);
            builder.AppendLine();
            // Prints the stored flag, so an SNMP node can show True here while UnPluggable returns
            // false.
            builder.AppendFormat("UnPluggable:{0}", unPluggable);
            builder.AppendLine();
            builder.AppendFormat("SysName:'{0}'", sysName);
            builder.AppendLine();
            // Credential objects and collections print through their own ToString.
            builder.AppendFormat("WmiCredential:{0}", WmiCredential);
            builder.AppendLine();
            builder.AppendFormat("ReadOnlyCredentials:{0}", readOnlyCredentials);
            builder.AppendLine();
            builder.AppendFormat("ReadWriteCredentials:{0}", readWriteCredentials);
            builder.AppendLine();
            builder.AppendFormat("CustomPollers:{0}", customPollers);
            builder.AppendLine();
            builder.AppendFormat("Interfaces:{0}", interfaces);
            builder.AppendLine();
            builder.AppendFormat("Volumes:{0}", volumes);
            builder.AppendLine();
            builder.AppendFormat("VirtualMachinesCount:{0}", virtualMachinesCount);
            builder.AppendLine();
            builder.AppendFormat("BlockUntil:{0}", blockUntil);
            builder.AppendLine();
            builder.AppendFormat("CustomPollerLastStatisticsPoll:{0}", customPollerLastStatisticsPoll);
            builder.AppendLine();
            builder.AppendFormat("CustomPollerLastStatisticsPollSuccess:{0}", customPollerLastStatisticsPollSuccess);
            builder.AppendLine();
            builder.AppendFormat("LastSync:{0}", lastSync);
            builder.AppendLine();
            builder.AppendFormat("StatusLED:'{0}'", statusLED);
            builder.AppendLine();
            builder.AppendFormat("EntityType:'{0}'", entityType);
            builder.AppendLine();
            builder.AppendFormat("ChildStatus:{0}", childStatus);
            builder.AppendLine();
            builder.AppendFormat("IsServer:{0}", isServer);
            builder.AppendLine();
            builder.AppendFormat("NodeCategory:{0}", category);
            builder.AppendLine();
            builder.AppendFormat("CustomCategory:{0}", customCategory);
            builder.AppendLine();
            // The last pair has no trailing line break.
            builder.AppendFormat("PolledStatus:{0}", polledStatus);
            return builder.ToString();
        }
    }
}

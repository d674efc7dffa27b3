/*
 * Represents one node entity of the type named in the Entity attribute, deriving from the plugin's
 * ManagedEntity. The constructor maps property names to qualified columns in two tables, one for
 * node data and one for node statistics, and the scalar properties store into private fields after
 * reporting each change to SetValue. Most related entities get a navigation property for queries,
 * a List<object> cache, a Get method that queries the context and fills the cache, and an
 * Associated property that reads it back. Static wrappers call server verbs by name, and the CRUD
 * methods forward to SwisEntity.
 */
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// The entity name string here is repeated literally in every Invoke and Create call of this
	/// class, so all copies must change together.
	/// </summary>
	[Entity("Orion.Nodes")]
	public class Nodes: ValteMex.InformationService.Linq.Plugins.OLM.System.ManagedEntity, ISwisEntity
	{
		/// <summary>
		/// Scalar backing fields, all nullable for value types. The types vary: char for CMTS,
		/// short for CPUCount and SNMPVersion, float for TotalMemory, and double for the buffer,
		/// load-average and memory-used values.
		/// </summary>
		private string _AgentPort;
		private global::System.Nullable<bool> _Allow64BitCounters;
		private global::System.Nullable<int> _AvgResponseTime;
		private global::System.Nullable<global::System.DateTime> _BlockUntil;
		private global::System.Nullable<double> _BufferBgMissThisHour;
		private global::System.Nullable<double> _BufferBgMissToday;
		private global::System.Nullable<double> _BufferHgMissThisHour;
		private global::System.Nullable<double> _BufferHgMissToday;
		private global::System.Nullable<double> _BufferLgMissThisHour;
		private global::System.Nullable<double> _BufferLgMissToday;
		private global::System.Nullable<double> _BufferMdMissThisHour;
		private global::System.Nullable<double> _BufferMdMissToday;
		private global::System.Nullable<double> _BufferNoMemThisHour;
		private global::System.Nullable<double> _BufferNoMemToday;
		private global::System.Nullable<double> _BufferSmMissThisHour;
		private global::System.Nullable<double> _BufferSmMissToday;
		private global::System.Nullable<char> _CMTS;
		private global::System.Nullable<short> _CPUCount;
		private global::System.Nullable<int> _CPULoad;
		private string _Caption;
		private global::System.Nullable<int> _Category;
		private global::System.Nullable<int> _ChildStatus;
		private string _Community;
		private string _Contact;
		private global::System.Nullable<global::System.DateTime> _CustomPollerLastStatisticsPoll;
		private global::System.Nullable<global::System.DateTime> _CustomPollerLastStatisticsPollSuccess;
		private global::System.Nullable<bool> _CustomStatus;
		private string _DNS;
		private string _Description;
		private string _DisplayName;
		private global::System.Nullable<bool> _DynamicIP;
		private global::System.Nullable<int> _EngineID;
		private string _EntityType;
		private global::System.Nullable<bool> _External;
		private string _GroupStatus;
		private string _IOSImage;
		private string _IOSVersion;
		private string _IP;
		private string _IPAddress;
		private global::System.Nullable<global::System.Guid> _IPAddressGUID;
		private string _IPAddressType;
		private string _IP_Address;
		private string _Icon;
		private global::System.Nullable<bool> _IsServer;
		private global::System.Nullable<global::System.DateTime> _LastBoot;
		private global::System.Nullable<global::System.DateTime> _LastSync;
		private global::System.Nullable<global::System.DateTime> _LastSystemUpTimePollUtc;
		private global::System.Nullable<double> _LoadAverage1;
		private global::System.Nullable<double> _LoadAverage15;
		private global::System.Nullable<double> _LoadAverage5;
		private string _Location;
		private string _MachineType;
		private global::System.Nullable<int> _MaxResponseTime;
		private global::System.Nullable<double> _MemoryUsed;
		private global::System.Nullable<int> _MinResponseTime;
		private global::System.Nullable<global::System.DateTime> _NextPoll;
		private global::System.Nullable<global::System.DateTime> _NextRediscovery;
		private string _NodeDescription;
		private global::System.Nullable<int> _NodeID;
		private string _NodeName;
		private string _NodeStatusRootCause;
		private string _NodeStatusRootCauseWithLinks;
		private string _ObjectSubType;
		private string _OrionIdColumn;
		private string _OrionIdPrefix;
		private global::System.Nullable<double> _PercentLoss;
		private global::System.Nullable<int> _PercentMemoryUsed;
		private global::System.Nullable<int> _PollInterval;
		private global::System.Nullable<int> _PolledStatus;
		private string _RWCommunity;
		private global::System.Nullable<int> _RediscoveryInterval;
		private global::System.Nullable<int> _ResponseTime;
		private global::System.Nullable<short> _SNMPVersion;
		private global::System.Nullable<int> _Severity;
		private global::System.Nullable<int> _StatCollection;
		private global::System.Nullable<int> _Status;
		private string _StatusDescription;
		private string _StatusIcon;
		private string _StatusLED;
		private string _SysName;
		private string _SysObjectID;
		private global::System.Nullable<double> _SystemUpTime;
		private global::System.Nullable<float> _TotalMemory;
		private string _Vendor;
		private string _VendorIcon;
		/// <summary>
		/// One cache per related entity. Each is filled only by its Get method and read only by its
		/// Associated property; all start null and are replaced wholesale on every Get call.
		/// </summary>
		private global::System.Collections.Generic.List<object> _ActiveAlerts;
		private global::System.Collections.Generic.List<object> _Agent;
		private global::System.Collections.Generic.List<object> _AlertObjects;
		private global::System.Collections.Generic.List<object> _CPULoadHistory;
		private global::System.Collections.Generic.List<object> _CPUMultiLoadHistory;
		private global::System.Collections.Generic.List<object> _CiscoBuffersHistory;
		private global::System.Collections.Generic.List<object> _CustomProperties;
		private global::System.Collections.Generic.List<object> _Engine;
		private global::System.Collections.Generic.List<object> _Events;
		private global::System.Collections.Generic.List<object> _ForecastCapacity;
		private global::System.Collections.Generic.List<object> _LoadAverageHistory;
		private global::System.Collections.Generic.List<object> _LogMessageSource;
		private global::System.Collections.Generic.List<object> _LogNode;
		private global::System.Collections.Generic.List<object> _MemoryMultiLoadHistory;
		private global::System.Collections.Generic.List<object> _NodeDowntimeHistory;
		private global::System.Collections.Generic.List<object> _NodeIPAddresses;
		private global::System.Collections.Generic.List<object> _OrionServer;
		private global::System.Collections.Generic.List<object> _ResponseTimeHistory;
		private global::System.Collections.Generic.List<object> _SNMPv3Credentials;
		private global::System.Collections.Generic.List<object> _Stats;
		private global::System.Collections.Generic.List<object> _TechnologyPollingAssignments;
		private global::System.Collections.Generic.List<object> _VendorInfo;
		private global::System.Collections.Generic.List<object> _Volumes;
		private global::System.Collections.Generic.List<object> _WebCommunityString;
		private global::System.Collections.Generic.List<object> _WebUri;
		private global::System.Collections.Generic.List<object> _WorldMapPoint;
		/// <summary>
		/// Assigns a new dictionary to the inherited propertyMapping on every construction, so each
		/// instance owns its own map.
		/// </summary>
		public Nodes()
		{
			// Values are qualified columns in either the node data table or the node statistics
			// table. Several properties share one column: Caption, DisplayName and NodeName; IP,
			// IPAddress and IP_Address; Icon and VendorIcon; Description and MachineType;
			// GroupStatus and StatusIcon. Each key must be unique, or the initializer throws
			// ArgumentException. The ReadOnly auto-properties below have no entry.
			propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>()
			{
				{ "AgentPort", "dbo.NodesData.AgentPort" },
				{ "Allow64BitCounters", "dbo.NodesData.Allow64BitCounters" },
				{ "AvgResponseTime", "dbo.NodesStatistics.AvgResponseTime" },
				{ "BlockUntil", "dbo.NodesData.BlockUntil" },
				{ "BufferBgMissThisHour", "dbo.NodesStatistics.BufferBgMissThisHour" },
				{ "BufferBgMissToday", "dbo.NodesStatistics.BufferBgMissToday" },
				{ "BufferHgMissThisHour", "dbo.NodesStatistics.BufferHgMissThisHour" },
				{ "BufferHgMissToday", "dbo.NodesStatistics.BufferHgMissToday" },
				{ "BufferLgMissThisHour", "dbo.NodesStatistics.BufferLgMissThisHour" },
				{ "BufferLgMissToday", "dbo.NodesStatistics.BufferLgMissToday" },
				{ "BufferMdMissThisHour", "dbo.NodesStatistics.BufferMdMissThisHour" },
				{ "BufferMdMissToday", "dbo.NodesStatistics.BufferMdMissToday" },
				{ "BufferNoMemThisHour", "dbo.NodesStatistics.BufferNoMemThisHour" },
				{ "BufferNoMemToday", "dbo.NodesStatistics.BufferNoMemToday" },
				{ "BufferSmMissThisHour", "dbo.NodesStatistics.BufferSmMissThisHour" },
				{ "BufferSmMissToday", "dbo.NodesStatistics.BufferSmMissToday" },
				{ "CMTS", "dbo.NodesData.CMTS" },
				{ "CPUCount", "dbo.NodesStatistics.CPUCount" },
				{ "CPULoad", "dbo.NodesStatistics.CPULoad" },
				{ "Caption", "dbo.NodesData.Caption" },
				{ "Category", "dbo.NodesData.EffectiveCategory" },
				{ "ChildStatus", "dbo.NodesData.ChildStatus" },
				{ "Community", "dbo.NodesData.Community" },
				{ "Contact", "dbo.NodesData.Contact" },
				{ "CustomPollerLastStatisticsPoll", "dbo.NodesStatistics.CustomPollerLastStatisticsPoll" },
				{ "CustomPollerLastStatisticsPollSuccess", "dbo.NodesStatistics.CustomPollerLastStatisticsPollSuccess" },
				{ "CustomStatus", "dbo.NodesData.CustomStatus" },
				{ "DNS", "dbo.NodesData.DNS" },
				{ "Description", "dbo.NodesData.MachineType" },
				{ "DisplayName", "dbo.NodesData.Caption" },
				{ "DynamicIP", "dbo.NodesData.DynamicIP" },
				{ "EngineID", "dbo.NodesData.EngineID" },
				{ "EntityType", "dbo.NodesData.EntityType" },
				{ "External", "dbo.NodesData.External" },
				{ "GroupStatus", "dbo.NodesData.GroupStatus" },
				{ "IOSImage", "dbo.NodesData.IOSImage" },
				{ "IOSVersion", "dbo.NodesData.IOSVersion" },
				{ "IP", "dbo.NodesData.IP_Address" },
				{ "IPAddress", "dbo.NodesData.IP_Address" },
				{ "IPAddressGUID", "dbo.NodesData.IPAddressGUID" },
				{ "IPAddressType", "dbo.NodesData.IP_Address_Type" },
				{ "IP_Address", "dbo.NodesData.IP_Address" },
				{ "Icon", "dbo.NodesData.VendorIcon" },
				{ "IsServer", "dbo.NodesData.IsServer" },
				{ "LastBoot", "dbo.NodesStatistics.LastBoot" },
				{ "LastSync", "dbo.NodesStatistics.LastSync" },
				{ "LastSystemUpTimePollUtc", "dbo.NodesStatistics.LastSystemUpTimePollUtc" },
				{ "LoadAverage1", "dbo.NodesStatistics.LoadAverage1" },
				{ "LoadAverage15", "dbo.NodesStatistics.LoadAverage15" },
				{ "LoadAverage5", "dbo.NodesStatistics.LoadAverage5" },
				{ "Location", "dbo.NodesData.Location" },
				{ "MachineType", "dbo.NodesData.MachineType" },
				{ "MaxResponseTime", "dbo.NodesStatistics.MaxResponseTime" },
				{ "MemoryUsed", "dbo.NodesStatistics.MemoryUsed" },
				{ "MinResponseTime", "dbo.NodesStatistics.MinResponseTime" },
				{ "NextPoll", "dbo.NodesStatistics.NextPoll" },
				{ "NextRediscovery", "dbo.NodesStatistics.NextRediscovery" },
				{ "NodeDescription", "dbo.NodesData.Description" },
				{ "NodeID", "dbo.NodesData.NodeID" },
				{ "NodeName", "dbo.NodesData.Caption" },
				{ "NodeStatusRootCause", "dbo.NodesData.NodeId" },
				{ "NodeStatusRootCauseWithLinks", "dbo.NodesData.NodeId" },
				{ "ObjectSubType", "dbo.NodesData.ObjectSubType" },
				{ "PercentLoss", "dbo.NodesStatistics.PercentLoss" },
				{ "PercentMemoryUsed", "dbo.NodesStatistics.PercentMemoryUsed" },
				{ "PollInterval", "dbo.NodesData.PollInterval" },
				{ "PolledStatus", "dbo.NodesData.PolledStatus" },
				{ "RWCommunity", "dbo.NodesData.RWCommunity" },
				{ "RediscoveryInterval", "dbo.NodesData.RediscoveryInterval" },
				{ "ResponseTime", "dbo.NodesStatistics.ResponseTime" },
				{ "SNMPVersion", "dbo.NodesData.SNMPVersion" },
				{ "Severity", "dbo.NodesData.Severity" },
				{ "StatCollection", "dbo.NodesData.StatCollection" },
				{ "Status", "dbo.NodesData.Status" },
				{ "StatusDescription", "dbo.NodesData.StatusDescription" },
				{ "StatusIcon", "dbo.NodesData.GroupStatus" },
				{ "StatusLED", "dbo.NodesData.StatusLED" },
				{ "SysName", "dbo.NodesData.SysName" },
				{ "SysObjectID", "dbo.NodesData.SysObjectID" },
				{ "SystemUpTime", "dbo.NodesStatistics.SystemUpTime" },
				{ "TotalMemory", "dbo.NodesData.TotalMemory" },
				{ "UnManageFrom", "dbo.NodesData.UnManageFrom" },
				{ "UnManageUntil", "dbo.NodesData.UnManageUntil" },
				{ "UnManaged", "dbo.NodesData.UnManaged" },
				{ "Vendor", "dbo.NodesData.Vendor" },
				{ "VendorIcon", "dbo.NodesData.VendorIcon" }
			};
		}

		/// <summary>
		/// AgentPort is text in the node data table, so no numeric port range is checked on set.
		/// </summary>
		[Property("AgentPort")]
		public string AgentPort
		{
			get
			{
				return _AgentPort;
			}
			set
			{
				base.SetValue("AgentPort", value);
				_AgentPort = value;
			}
		}

		/// <summary>
		/// Nullable bool, so true, false and null are three distinct states that the setter keeps
		/// apart.
		/// </summary>
		[Property("Allow64BitCounters")]
		public global::System.Nullable<bool> Allow64BitCounters
		{
			get
			{
				return _Allow64BitCounters;
			}
			set
			{
				base.SetValue("Allow64BitCounters", value);
				_Allow64BitCounters = value;
			}
		}

		/// <summary>
		/// Mapped to the statistics table, like MinResponseTime, MaxResponseTime and ResponseTime.
		/// The setter still accepts writes, and the four values are not checked against each other.
		/// </summary>
		[Property("AvgResponseTime")]
		public global::System.Nullable<int> AvgResponseTime
		{
			get
			{
				return _AvgResponseTime;
			}
			set
			{
				base.SetValue("AvgResponseTime", value);
				_AvgResponseTime = value;
			}
		}

		/// <summary>
		/// Stored as the DateTime given. The setter neither checks DateTime.Kind nor compares the
		/// value with the current time.
		/// </summary>
		[Property("BlockUntil")]
		public global::System.Nullable<global::System.DateTime> BlockUntil
		{
			get
			{
				return _BlockUntil;
			}
			set
			{
				base.SetValue("BlockUntil", value);
				_BlockUntil = value;
			}
		}

		/// <summary>
		/// The twelve buffer properties form ThisHour and Today pairs for six counters. All are
		/// nullable doubles mapped to statistics columns of the same names, and no Today value is
		/// summed from its ThisHour value here.
		/// </summary>
		[Property("BufferBgMissThisHour")]
		public global::System.Nullable<double> BufferBgMissThisHour
		{
			get
			{
				return _BufferBgMissThisHour;
			}
			set
			{
				base.SetValue("BufferBgMissThisHour", value);
				_BufferBgMissThisHour = value;
			}
		}

		[Property("BufferBgMissToday")]
		public global::System.Nullable<double> BufferBgMissToday
		{
			get
			{
				return _BufferBgMissToday;
			}
			set
			{
				base.SetValue("BufferBgMissToday", value);
				_BufferBgMissToday = value;
			}
		}

		[Property("BufferHgMissThisHour")]
		public global::System.Nullable<double> BufferHgMissThisHour
		{
			get
			{
				return _BufferHgMissThisHour;
			}
			set
			{
				base.SetValue("BufferHgMissThisHour", value);
				_BufferHgMissThisHour = value;
			}
		}

		[Property("BufferHgMissToday")]
		public global::System.Nullable<double> BufferHgMissToday
		{
			get
			{
				return _BufferHgMissToday;
			}
			set
			{
				base.SetValue("BufferHgMissToday", value);
				_BufferHgMissToday = value;
			}
		}

		[Property("BufferLgMissThisHour")]
		public global::System.Nullable<double> BufferLgMissThisHour
		{
			get
			{
				return _BufferLgMissThisHour;
			}
			set
			{
				base.SetValue("BufferLgMissThisHour", value);
				_BufferLgMissThisHour = value;
			}
		}

		[Property("BufferLgMissToday")]
		public global::System.Nullable<double> BufferLgMissToday
		{
			get
			{
				return _BufferLgMissToday;
			}
			set
			{
				base.SetValue("BufferLgMissToday", value);
				_BufferLgMissToday = value;
			}
		}

		[Property("BufferMdMissThisHour")]
		public global::System.Nullable<double> BufferMdMissThisHour
		{
			get
			{
				return _BufferMdMissThisHour;
			}
			set
			{
				base.SetValue("BufferMdMissThisHour", value);
				_BufferMdMissThisHour = value;
			}
		}

		[Property("BufferMdMissToday")]
		public global::System.Nullable<double> BufferMdMissToday
		{
			get
			{
				return _BufferMdMissToday;
			}
			set
			{
				base.SetValue("BufferMdMissToday", value);
				_BufferMdMissToday = value;
			}
		}

		[Property("BufferNoMemThisHour")]
		public global::System.Nullable<double> BufferNoMemThisHour
		{
			get
			{
				return _BufferNoMemThisHour;
			}
			set
			{
				base.SetValue("BufferNoMemThisHour", value);
				_BufferNoMemThisHour = value;
			}
		}

		[Property("BufferNoMemToday")]
		public global::System.Nullable<double> BufferNoMemToday
		{
			get
			{
				return _BufferNoMemToday;
			}
			set
			{
				base.SetValue("BufferNoMemToday", value);
				_BufferNoMemToday = value;
			}
		}

		[Property("BufferSmMissThisHour")]
		public global::System.Nullable<double> BufferSmMissThisHour
		{
			get
			{
				return _BufferSmMissThisHour;
			}
			set
			{
				base.SetValue("BufferSmMissThisHour", value);
				_BufferSmMissThisHour = value;
			}
		}

		[Property("BufferSmMissToday")]
		public global::System.Nullable<double> BufferSmMissToday
		{
			get
			{
				return _BufferSmMissToday;
			}
			set
			{
				base.SetValue("BufferSmMissToday", value);
				_BufferSmMissToday = value;
			}
		}

		/// <summary>
		/// Nullable char, so it holds exactly one character or null; longer text cannot be
		/// assigned.
		/// </summary>
		[Property("CMTS")]
		public global::System.Nullable<char> CMTS
		{
			get
			{
				return _CMTS;
			}
			set
			{
				base.SetValue("CMTS", value);
				_CMTS = value;
			}
		}

		/// <summary>
		/// Nullable short from the statistics table, so counts above 32767 do not fit the type.
		/// </summary>
		[Property("CPUCount")]
		public global::System.Nullable<short> CPUCount
		{
			get
			{
				return _CPUCount;
			}
			set
			{
				base.SetValue("CPUCount", value);
				_CPUCount = value;
			}
		}

		/// <summary>
		/// Because this property is named CPULoad, the simple name CPULoad inside this class means
		/// this int. The CPULoadHistory navigation below therefore spells out its type in full.
		/// </summary>
		[Property("CPULoad")]
		public global::System.Nullable<int> CPULoad
		{
			get
			{
				return _CPULoad;
			}
			set
			{
				base.SetValue("CPULoad", value);
				_CPULoad = value;
			}
		}

		/// <summary>
		/// One of three properties, with DisplayName and NodeName, mapped to the same Caption
		/// column. Each keeps its own field, so setting one does not change the others on this
		/// object.
		/// </summary>
		[Property("Caption")]
		public string Caption
		{
			get
			{
				return _Caption;
			}
			set
			{
				base.SetValue("Caption", value);
				_Caption = value;
			}
		}

		/// <summary>
		/// Mapped to the EffectiveCategory column rather than to a column named Category.
		/// </summary>
		[Property("Category")]
		public global::System.Nullable<int> Category
		{
			get
			{
				return _Category;
			}
			set
			{
				base.SetValue("Category", value);
				_Category = value;
			}
		}

		[Property("ChildStatus")]
		public global::System.Nullable<int> ChildStatus
		{
			get
			{
				return _ChildStatus;
			}
			set
			{
				base.SetValue("ChildStatus", value);
				_ChildStatus = value;
			}
		}

		[Property("Community")]
		public string Community
		{
			get
			{
				return _Community;
			}
			set
			{
				base.SetValue("Community", value);
				_Community = value;
			}
		}

		[Property("Contact")]
		public string Contact
		{
			get
			{
				return _Contact;
			}
			set
			{
				base.SetValue("Contact", value);
				_Contact = value;
			}
		}

		/// <summary>
		/// This property and its Success counterpart are separate statistics columns; nothing here
		/// keeps one at or after the other.
		/// </summary>
		[Property("CustomPollerLastStatisticsPoll")]
		public global::System.Nullable<global::System.DateTime> CustomPollerLastStatisticsPoll
		{
			get
			{
				return _CustomPollerLastStatisticsPoll;
			}
			set
			{
				base.SetValue("CustomPollerLastStatisticsPoll", value);
				_CustomPollerLastStatisticsPoll = value;
			}
		}

		[Property("CustomPollerLastStatisticsPollSuccess")]
		public global::System.Nullable<global::System.DateTime> CustomPollerLastStatisticsPollSuccess
		{
			get
			{
				return _CustomPollerLastStatisticsPollSuccess;
			}
			set
			{
				base.SetValue("CustomPollerLastStatisticsPollSuccess", value);
				_CustomPollerLastStatisticsPollSuccess = value;
			}
		}

		[Property("CustomStatus")]
		public global::System.Nullable<bool> CustomStatus
		{
			get
			{
				return _CustomStatus;
			}
			set
			{
				base.SetValue("CustomStatus", value);
				_CustomStatus = value;
			}
		}

		[Property("DNS")]
		public string DNS
		{
			get
			{
				return _DNS;
			}
			set
			{
				base.SetValue("DNS", value);
				_DNS = value;
			}
		}

		/// <summary>
		/// Description maps to the MachineType column, the same one as MachineType. The Description
		/// column itself is mapped to NodeDescription.
		/// </summary>
		[Property("Description")]
		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				base.SetValue("Description", value);
				_Description = value;
			}
		}

		/// <summary>
		/// ReadOnly auto-property: there is no field in the list above, no SetValue call and no
		/// propertyMapping entry, so assigning it changes only this object.
		/// </summary>
		[PropertyAttribute("DetailsUrl", ReadOnly=true)]
		public string DetailsUrl { get; set; }

		/// <summary>
		/// Shares the Caption column with Caption and NodeName but has its own field, so the three
		/// can differ on one object.
		/// </summary>
		[Property("DisplayName")]
		public string DisplayName
		{
			get
			{
				return _DisplayName;
			}
			set
			{
				base.SetValue("DisplayName", value);
				_DisplayName = value;
			}
		}

		[Property("DynamicIP")]
		public global::System.Nullable<bool> DynamicIP
		{
			get
			{
				return _DynamicIP;
			}
			set
			{
				base.SetValue("DynamicIP", value);
				_DynamicIP = value;
			}
		}

		/// <summary>
		/// The plain integer column. The Engine navigation further down is separate and is not
		/// updated when this value changes.
		/// </summary>
		[Property("EngineID")]
		public global::System.Nullable<int> EngineID
		{
			get
			{
				return _EngineID;
			}
			set
			{
				base.SetValue("EngineID", value);
				_EngineID = value;
			}
		}

		[Property("EntityType")]
		public string EntityType
		{
			get
			{
				return _EntityType;
			}
			set
			{
				base.SetValue("EntityType", value);
				_EntityType = value;
			}
		}

		[Property("External")]
		public global::System.Nullable<bool> External
		{
			get
			{
				return _External;
			}
			set
			{
				base.SetValue("External", value);
				_External = value;
			}
		}

		/// <summary>
		/// Both GroupStatus and StatusIcon map to the GroupStatus column.
		/// </summary>
		[Property("GroupStatus")]
		public string GroupStatus
		{
			get
			{
				return _GroupStatus;
			}
			set
			{
				base.SetValue("GroupStatus", value);
				_GroupStatus = value;
			}
		}

		[Property("IOSImage")]
		public string IOSImage
		{
			get
			{
				return _IOSImage;
			}
			set
			{
				base.SetValue("IOSImage", value);
				_IOSImage = value;
			}
		}

		[Property("IOSVersion")]
		public string IOSVersion
		{
			get
			{
				return _IOSVersion;
			}
			set
			{
				base.SetValue("IOSVersion", value);
				_IOSVersion = value;
			}
		}

		/// <summary>
		/// IP, IPAddress and IP_Address all map to the IP_Address column, each with its own field,
		/// so assigning one leaves the other two unchanged on this object.
		/// </summary>
		[Property("IP")]
		public string IP
		{
			get
			{
				return _IP;
			}
			set
			{
				base.SetValue("IP", value);
				_IP = value;
			}
		}

		[Property("IPAddress")]
		public string IPAddress
		{
			get
			{
				return _IPAddress;
			}
			set
			{
				base.SetValue("IPAddress", value);
				_IPAddress = value;
			}
		}

		[Property("IPAddressGUID")]
		public global::System.Nullable<global::System.Guid> IPAddressGUID
		{
			get
			{
				return _IPAddressGUID;
			}
			set
			{
				base.SetValue("IPAddressGUID", value);
				_IPAddressGUID = value;
			}
		}

		/// <summary>
		/// Mapped to the IP_Address_Type column, whose spelling differs from the property name.
		/// </summary>
		[Property("IPAddressType")]
		public string IPAddressType
		{
			get
			{
				return _IPAddressType;
			}
			set
			{
				base.SetValue("IPAddressType", value);
				_IPAddressType = value;
			}
		}

		[Property("IP_Address")]
		public string IP_Address
		{
			get
			{
				return _IP_Address;
			}
			set
			{
				base.SetValue("IP_Address", value);
				_IP_Address = value;
			}
		}

		/// <summary>
		/// Maps to the VendorIcon column, shared with the VendorIcon property; the two fields are
		/// set independently.
		/// </summary>
		[Property("Icon")]
		public string Icon
		{
			get
			{
				return _Icon;
			}
			set
			{
				base.SetValue("Icon", value);
				_Icon = value;
			}
		}

		/// <summary>
		/// Another ReadOnly auto-property with no mapping entry and no SetValue call.
		/// </summary>
		[PropertyAttribute("IsOrionServer", ReadOnly=true)]
		public global::System.Nullable<bool> IsOrionServer { get; set; }

		[Property("IsServer")]
		public global::System.Nullable<bool> IsServer
		{
			get
			{
				return _IsServer;
			}
			set
			{
				base.SetValue("IsServer", value);
				_IsServer = value;
			}
		}

		/// <summary>
		/// A statistics-table time, not derived here from SystemUpTime or LastSystemUpTimePollUtc.
		/// </summary>
		[Property("LastBoot")]
		public global::System.Nullable<global::System.DateTime> LastBoot
		{
			get
			{
				return _LastBoot;
			}
			set
			{
				base.SetValue("LastBoot", value);
				_LastBoot = value;
			}
		}

		/// <summary>
		/// Also from the statistics table. MinutesSinceLastSync is not recomputed when this value
		/// changes.
		/// </summary>
		[Property("LastSync")]
		public global::System.Nullable<global::System.DateTime> LastSync
		{
			get
			{
				return _LastSync;
			}
			set
			{
				base.SetValue("LastSync", value);
				_LastSync = value;
			}
		}

		/// <summary>
		/// The Utc suffix is not enforced: the setter stores a DateTime of any Kind.
		/// </summary>
		[Property("LastSystemUpTimePollUtc")]
		public global::System.Nullable<global::System.DateTime> LastSystemUpTimePollUtc
		{
			get
			{
				return _LastSystemUpTimePollUtc;
			}
			set
			{
				base.SetValue("LastSystemUpTimePollUtc", value);
				_LastSystemUpTimePollUtc = value;
			}
		}

		/// <summary>
		/// LoadAverage1, LoadAverage5 and LoadAverage15 are independent nullable doubles from the
		/// statistics table; none is computed from another here.
		/// </summary>
		[Property("LoadAverage1")]
		public global::System.Nullable<double> LoadAverage1
		{
			get
			{
				return _LoadAverage1;
			}
			set
			{
				base.SetValue("LoadAverage1", value);
				_LoadAverage1 = value;
			}
		}

		[Property("LoadAverage15")]
		public global::System.Nullable<double> LoadAverage15
		{
			get
			{
				return _LoadAverage15;
			}
			set
			{
				base.SetValue("LoadAverage15", value);
				_LoadAverage15 = value;
			}
		}

		[Property("LoadAverage5")]
		public global::System.Nullable<double> LoadAverage5
		{
			get
			{
				return _LoadAverage5;
			}
			set
			{
				base.SetValue("LoadAverage5", value);
				_LoadAverage5 = value;
			}
		}

		[Property("Location")]
		public string Location
		{
			get
			{
				return _Location;
			}
			set
			{
				base.SetValue("Location", value);
				_Location = value;
			}
		}

		/// <summary>
		/// Shares its column with Description, though each keeps a separate field.
		/// </summary>
		[Property("MachineType")]
		public string MachineType
		{
			get
			{
				return _MachineType;
			}
			set
			{
				base.SetValue("MachineType", value);
				_MachineType = value;
			}
		}

		/// <summary>
		/// Not checked against MinResponseTime or AvgResponseTime on set, so an inconsistent trio
		/// can be assigned.
		/// </summary>
		[Property("MaxResponseTime")]
		public global::System.Nullable<int> MaxResponseTime
		{
			get
			{
				return _MaxResponseTime;
			}
			set
			{
				base.SetValue("MaxResponseTime", value);
				_MaxResponseTime = value;
			}
		}

		/// <summary>
		/// ReadOnly and unmapped. Unlike MemoryUsed, it never reaches SetValue and is not computed
		/// from TotalMemory here.
		/// </summary>
		[PropertyAttribute("MemoryAvailable", ReadOnly=true)]
		public global::System.Nullable<double> MemoryAvailable { get; set; }

		/// <summary>
		/// A nullable double in the statistics table, while TotalMemory is a nullable float in the
		/// node data table. Nothing here keeps MemoryUsed at or below TotalMemory.
		/// </summary>
		[Property("MemoryUsed")]
		public global::System.Nullable<double> MemoryUsed
		{
			get
			{
				return _MemoryUsed;
			}
			set
			{
				base.SetValue("MemoryUsed", value);
				_MemoryUsed = value;
			}
		}

		[Property("MinResponseTime")]
		public global::System.Nullable<int> MinResponseTime
		{
			get
			{
				return _MinResponseTime;
			}
			set
			{
				base.SetValue("MinResponseTime", value);
				_MinResponseTime = value;
			}
		}

		/// <summary>
		/// ReadOnly auto-property, not computed here from LastSync.
		/// </summary>
		[PropertyAttribute("MinutesSinceLastSync", ReadOnly=true)]
		public global::System.Nullable<int> MinutesSinceLastSync { get; set; }

		/// <summary>
		/// Not derived from PollInterval here; the two are set independently.
		/// </summary>
		[Property("NextPoll")]
		public global::System.Nullable<global::System.DateTime> NextPoll
		{
			get
			{
				return _NextPoll;
			}
			set
			{
				base.SetValue("NextPoll", value);
				_NextPoll = value;
			}
		}

		/// <summary>
		/// Likewise independent of RediscoveryInterval, with no scheduling logic in the setter.
		/// </summary>
		[Property("NextRediscovery")]
		public global::System.Nullable<global::System.DateTime> NextRediscovery
		{
			get
			{
				return _NextRediscovery;
			}
			set
			{
				base.SetValue("NextRediscovery", value);
				_NextRediscovery = value;
			}
		}

		/// <summary>
		/// Maps to the Description column of the node data table, which the Description property
		/// does not use.
		/// </summary>
		[Property("NodeDescription")]
		public string NodeDescription
		{
			get
			{
				return _NodeDescription;
			}
			set
			{
				base.SetValue("NodeDescription", value);
				_NodeDescription = value;
			}
		}

		/// <summary>
		/// Key=true marks NodeID as the key. It maps to the NodeID column and is nullable, so an
		/// unsaved node object can carry null.
		/// </summary>
		[PropertyAttribute("NodeID", Key=true)]
		public global::System.Nullable<int> NodeID
		{
			get
			{
				return _NodeID;
			}
			set
			{
				base.SetValue("NodeID", value);
				_NodeID = value;
			}
		}

		/// <summary>
		/// Third property on the Caption column, alongside Caption and DisplayName.
		/// </summary>
		[Property("NodeName")]
		public string NodeName
		{
			get
			{
				return _NodeName;
			}
			set
			{
				base.SetValue("NodeName", value);
				_NodeName = value;
			}
		}

		[Property("NodeStatusRootCause")]
		public string NodeStatusRootCause
		{
			get
			{
				return _NodeStatusRootCause;
			}
			set
			{
				base.SetValue("NodeStatusRootCause", value);
				_NodeStatusRootCause = value;
			}
		}

		[Property("NodeStatusRootCauseWithLinks")]
		public string NodeStatusRootCauseWithLinks
		{
			get
			{
				return _NodeStatusRootCauseWithLinks;
			}
			set
			{
				base.SetValue("NodeStatusRootCauseWithLinks", value);
				_NodeStatusRootCauseWithLinks = value;
			}
		}

		[Property("ObjectSubType")]
		public string ObjectSubType
		{
			get
			{
				return _ObjectSubType;
			}
			set
			{
				base.SetValue("ObjectSubType", value);
				_ObjectSubType = value;
			}
		}

		[Property("OrionIdColumn")]
		public string OrionIdColumn
		{
			get
			{
				return _OrionIdColumn;
			}
			set
			{
				base.SetValue("OrionIdColumn", value);
				_OrionIdColumn = value;
			}
		}

		[Property("OrionIdPrefix")]
		public string OrionIdPrefix
		{
			get
			{
				return _OrionIdPrefix;
			}
			set
			{
				base.SetValue("OrionIdPrefix", value);
				_OrionIdPrefix = value;
			}
		}

		/// <summary>
		/// Nullable double stored as given, with no range enforced on set.
		/// </summary>
		[Property("PercentLoss")]
		public global::System.Nullable<double> PercentLoss
		{
			get
			{
				return _PercentLoss;
			}
			set
			{
				base.SetValue("PercentLoss", value);
				_PercentLoss = value;
			}
		}

		/// <summary>
		/// ReadOnly int with no mapping entry, not computed here from PercentMemoryUsed.
		/// </summary>
		[PropertyAttribute("PercentMemoryAvailable", ReadOnly=true)]
		public global::System.Nullable<int> PercentMemoryAvailable { get; set; }

		/// <summary>
		/// A nullable int, whereas PercentLoss is a double. Values are not clamped.
		/// </summary>
		[Property("PercentMemoryUsed")]
		public global::System.Nullable<int> PercentMemoryUsed
		{
			get
			{
				return _PercentMemoryUsed;
			}
			set
			{
				base.SetValue("PercentMemoryUsed", value);
				_PercentMemoryUsed = value;
			}
		}

		/// <summary>
		/// No unit or lower bound is enforced, so zero or negative values pass straight to
		/// SetValue.
		/// </summary>
		[Property("PollInterval")]
		public global::System.Nullable<int> PollInterval
		{
			get
			{
				return _PollInterval;
			}
			set
			{
				base.SetValue("PollInterval", value);
				_PollInterval = value;
			}
		}

		[Property("PolledStatus")]
		public global::System.Nullable<int> PolledStatus
		{
			get
			{
				return _PolledStatus;
			}
			set
			{
				base.SetValue("PolledStatus", value);
				_PolledStatus = value;
			}
		}

		[Property("RWCommunity")]
		public string RWCommunity
		{
			get
			{
				return _RWCommunity;
			}
			set
			{
				base.SetValue("RWCommunity", value);
				_RWCommunity = value;
			}
		}

		/// <summary>
		/// No bounds are enforced, and the setter does not touch NextRediscovery.
		/// </summary>
		[Property("RediscoveryInterval")]
		public global::System.Nullable<int> RediscoveryInterval
		{
			get
			{
				return _RediscoveryInterval;
			}
			set
			{
				base.SetValue("RediscoveryInterval", value);
				_RediscoveryInterval = value;
			}
		}

		[Property("ResponseTime")]
		public global::System.Nullable<int> ResponseTime
		{
			get
			{
				return _ResponseTime;
			}
			set
			{
				base.SetValue("ResponseTime", value);
				_ResponseTime = value;
			}
		}

		/// <summary>
		/// Nullable short. The setter accepts any short, not only known version numbers.
		/// </summary>
		[Property("SNMPVersion")]
		public global::System.Nullable<short> SNMPVersion
		{
			get
			{
				return _SNMPVersion;
			}
			set
			{
				base.SetValue("SNMPVersion", value);
				_SNMPVersion = value;
			}
		}

		[Property("Severity")]
		public global::System.Nullable<int> Severity
		{
			get
			{
				return _Severity;
			}
			set
			{
				base.SetValue("Severity", value);
				_Severity = value;
			}
		}

		/// <summary>
		/// ReadOnly, unmapped and never reported to SetValue.
		/// </summary>
		[PropertyAttribute("SkippedPollingCycles", ReadOnly=true)]
		public global::System.Nullable<int> SkippedPollingCycles { get; set; }

		[Property("StatCollection")]
		public global::System.Nullable<int> StatCollection
		{
			get
			{
				return _StatCollection;
			}
			set
			{
				base.SetValue("StatCollection", value);
				_StatCollection = value;
			}
		}

		/// <summary>
		/// Nullable int, separate from StatusDescription and StatusLED. Setting it does not update
		/// those on this object.
		/// </summary>
		[Property("Status")]
		public global::System.Nullable<int> Status
		{
			get
			{
				return _Status;
			}
			set
			{
				base.SetValue("Status", value);
				_Status = value;
			}
		}

		[Property("StatusDescription")]
		public string StatusDescription
		{
			get
			{
				return _StatusDescription;
			}
			set
			{
				base.SetValue("StatusDescription", value);
				_StatusDescription = value;
			}
		}

		/// <summary>
		/// Shares the GroupStatus column with GroupStatus but has its own field.
		/// </summary>
		[Property("StatusIcon")]
		public string StatusIcon
		{
			get
			{
				return _StatusIcon;
			}
			set
			{
				base.SetValue("StatusIcon", value);
				_StatusIcon = value;
			}
		}

		[Property("StatusLED")]
		public string StatusLED
		{
			get
			{
				return _StatusLED;
			}
			set
			{
				base.SetValue("StatusLED", value);
				_StatusLED = value;
			}
		}

		[Property("SysName")]
		public string SysName
		{
			get
			{
				return _SysName;
			}
			set
			{
				base.SetValue("SysName", value);
				_SysName = value;
			}
		}

		[Property("SysObjectID")]
		public string SysObjectID
		{
			get
			{
				return _SysObjectID;
			}
			set
			{
				base.SetValue("SysObjectID", value);
				_SysObjectID = value;
			}
		}

		/// <summary>
		/// Nullable double from the statistics table, not recomputed from LastBoot here.
		/// </summary>
		[Property("SystemUpTime")]
		public global::System.Nullable<double> SystemUpTime
		{
			get
			{
				return _SystemUpTime;
			}
			set
			{
				base.SetValue("SystemUpTime", value);
				_SystemUpTime = value;
			}
		}

		/// <summary>
		/// Nullable float in the node data table. Its single precision is narrower than the double
		/// used for MemoryUsed.
		/// </summary>
		[Property("TotalMemory")]
		public global::System.Nullable<float> TotalMemory
		{
			get
			{
				return _TotalMemory;
			}
			set
			{
				base.SetValue("TotalMemory", value);
				_TotalMemory = value;
			}
		}

		/// <summary>
		/// ReadOnly and unmapped, not derived here from Severity.
		/// </summary>
		[PropertyAttribute("UiSeverity", ReadOnly=true)]
		public global::System.Nullable<int> UiSeverity { get; set; }

		[Property("Vendor")]
		public string Vendor
		{
			get
			{
				return _Vendor;
			}
			set
			{
				base.SetValue("Vendor", value);
				_Vendor = value;
			}
		}

		/// <summary>
		/// Shares its column with Icon.
		/// </summary>
		[Property("VendorIcon")]
		public string VendorIcon
		{
			get
			{
				return _VendorIcon;
			}
			set
			{
				base.SetValue("VendorIcon", value);
				_VendorIcon = value;
			}
		}

		/// <summary>
		/// Single navigation for query expressions. The auto-property is unrelated to the
		/// _ActiveAlerts cache, which only GetActiveAlerts fills.
		/// </summary>
		[Property("ActiveAlerts", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.ActiveAlerts ActiveAlerts { get; set; }

		/// <summary>
		/// Returns a new list built from the cache on each read. Nothing is queried, and the result
		/// is null whenever CastCollection yields null, as it may before the first Get call.
		/// </summary>
		[Property("AssociatedActiveAlerts", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.ActiveAlerts> AssociatedActiveAlerts
		{ 
			get 
			{
				// as IList passes null through while no Get call has filled the cache.
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ActiveAlerts>(_ActiveAlerts as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Queries ActiveAlerts whose Node navigation Uri equals this node's Uri, replaces the
		/// cache and returns the loaded list.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.ActiveAlerts> GetActiveAlerts(SwisContext ctx)
		{
			// The context is validated before Uri, so a call with both missing reports ctx.
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			// Uri is the inherited property; null and empty both throw before any query runs.
			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			// The lambda captures this, and ToList runs the query at once, so the current Uri is
			// the one compared.
			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.ActiveAlerts>().Where(p => p.Node.Uri == Uri).ToList();
			// Assigned only after the query returns, so an exception in the query leaves the old
			// cache in place.
			_ActiveAlerts = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>Navigation to the discovery log entry the node came from; the Core plug-in filters on it.</summary>
		[Property("DiscoveryLog", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.System.Entity DiscoveryLog { get; set; }

		/// <summary>
		/// Typed with the fully qualified agent type from the AgentManagement namespace.
		/// </summary>
		[Property("Agent", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent Agent { get; set; }

		[Property("AssociatedAgent", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent> AssociatedAgent
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent>(_Agent as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Agents are matched through their Node navigation. The reverse query on the agent side
		/// goes through the Agent navigation of this class.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent> GetAgent(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent>().Where(p => p.Node.Uri == Uri).ToList();
			_Agent = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("AlertObjects", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertObjects AlertObjects { get; set; }

		[Property("AssociatedAlertObjects", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertObjects> AssociatedAlertObjects
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertObjects>(_AlertObjects as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Matches alert objects through their Node navigation and caches them in _AlertObjects.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertObjects> GetAlertObjects(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.AlertObjects>().Where(p => p.Node.Uri == Uri).ToList();
			_AlertObjects = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Fully qualified because the CPULoad property above hides the type's simple name inside
		/// this class.
		/// </summary>
		[Property("CPULoadHistory", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad CPULoadHistory { get; set; }

		[Property("AssociatedCPULoadHistory", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad> AssociatedCPULoadHistory
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad>(_CPULoadHistory as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Matches CPU load samples through their Node navigation. CPULoad.GetNode runs the reverse
		/// query through CPULoadHistory.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad> GetCPULoadHistory(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPULoad>().Where(p => p.Node.Uri == Uri).ToList();
			_CPULoadHistory = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("CPUMultiLoadHistory", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad CPUMultiLoadHistory { get; set; }

		[Property("AssociatedCPUMultiLoadHistory", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad> AssociatedCPUMultiLoadHistory
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad>(_CPUMultiLoadHistory as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Same pattern for multi-CPU samples, paired with CPUMultiLoad.GetNode on the other side.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad> GetCPUMultiLoadHistory(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad>().Where(p => p.Node.Uri == Uri).ToList();
			_CPUMultiLoadHistory = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("CiscoBuffersHistory", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers CiscoBuffersHistory { get; set; }

		[Property("AssociatedCiscoBuffersHistory", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers> AssociatedCiscoBuffersHistory
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers>(_CiscoBuffersHistory as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Matches buffer samples through their Node navigation, paired with the buffer entity's
		/// own GetNode.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers> GetCiscoBuffersHistory(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.CiscoBuffers>().Where(p => p.Node.Uri == Uri).ToList();
			_CiscoBuffersHistory = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("CustomProperties", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesCustomProperties CustomProperties { get; set; }

		[Property("AssociatedCustomProperties", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesCustomProperties> AssociatedCustomProperties
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesCustomProperties>(_CustomProperties as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads the custom-property rows for this node through their Node navigation and caches
		/// them.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesCustomProperties> GetCustomProperties(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesCustomProperties>().Where(p => p.Node.Uri == Uri).ToList();
			_CustomProperties = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Separate from the EngineID integer; neither updates the other.
		/// </summary>
		[Property("Engine", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Engines Engine { get; set; }

		[Property("AssociatedEngine", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Engines> AssociatedEngine
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Engines>(_Engine as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Unlike most Get methods here, this one matches Engines through their AssignedNodes
		/// navigation instead of a Node navigation.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Engines> GetEngine(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Engines>().Where(p => p.AssignedNodes.Uri == Uri).ToList();
			_Engine = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// The property and its type share the name Events. Member access resolves to the property,
		/// while the declaration uses the fully qualified type.
		/// </summary>
		[Property("Events", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events Events { get; set; }

		[Property("AssociatedEvents", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events> AssociatedEvents
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events>(_Events as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Matches Events through their Nodes navigation, the reverse of Events.GetNodes.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events> GetEvents(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events>().Where(p => p.Nodes.Uri == Uri).ToList();
			_Events = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("ForecastCapacity", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesForecastCapacity ForecastCapacity { get; set; }

		[Property("AssociatedForecastCapacity", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesForecastCapacity> AssociatedForecastCapacity
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesForecastCapacity>(_ForecastCapacity as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads forecast-capacity rows through their Node navigation and caches them in
		/// _ForecastCapacity.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesForecastCapacity> GetForecastCapacity(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesForecastCapacity>().Where(p => p.Node.Uri == Uri).ToList();
			_ForecastCapacity = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("LoadAverageHistory", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.LoadAverage LoadAverageHistory { get; set; }

		[Property("AssociatedLoadAverageHistory", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.LoadAverage> AssociatedLoadAverageHistory
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.LoadAverage>(_LoadAverageHistory as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads load-average history through the Node navigation and caches it in
		/// _LoadAverageHistory.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.LoadAverage> GetLoadAverageHistory(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.LoadAverage>().Where(p => p.Node.Uri == Uri).ToList();
			_LoadAverageHistory = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Typed from the OLM sub-namespace and unrelated to the _LogMessageSource cache.
		/// </summary>
		[Property("LogMessageSource", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.MessageSources LogMessageSource { get; set; }

		[Property("AssociatedLogMessageSource", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.MessageSources> AssociatedLogMessageSource
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.MessageSources>(_LogMessageSource as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Matches message sources through a node navigation whose name differs from Node on that
		/// type, then caches them.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.MessageSources> GetLogMessageSource(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.MessageSources>().Where(p => p.OrionNode.Uri == Uri).ToList();
			_LogMessageSource = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Its type is the other Nodes class in the OLM sub-namespace, so the full name is needed
		/// to tell it apart from this class.
		/// </summary>
		[Property("LogNode", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.Nodes LogNode { get; set; }

		[Property("AssociatedLogNode", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.Nodes> AssociatedLogNode
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.Nodes>(_LogNode as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Uses the same differently named node navigation as GetLogMessageSource, but on the OLM
		/// Nodes type.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.Nodes> GetLogNode(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.Nodes>().Where(p => p.OrionNode.Uri == Uri).ToList();
			_LogNode = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("MemoryMultiLoadHistory", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.MemoryMultiLoad MemoryMultiLoadHistory { get; set; }

		[Property("AssociatedMemoryMultiLoadHistory", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.MemoryMultiLoad> AssociatedMemoryMultiLoadHistory
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.MemoryMultiLoad>(_MemoryMultiLoadHistory as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads memory multi-load history through the Node navigation and caches it.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.MemoryMultiLoad> GetMemoryMultiLoadHistory(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.MemoryMultiLoad>().Where(p => p.Node.Uri == Uri).ToList();
			_MemoryMultiLoadHistory = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Typed as NetObjectDowntime. Only the navigation name says this is node downtime; the
		/// query in the Get method below filters on Node.
		/// </summary>
		[Property("NodeDowntimeHistory", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NetObjectDowntime NodeDowntimeHistory { get; set; }

		[Property("AssociatedNodeDowntimeHistory", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NetObjectDowntime> AssociatedNodeDowntimeHistory
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.NetObjectDowntime>(_NodeDowntimeHistory as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads downtime records whose Node navigation matches this node and caches them.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NetObjectDowntime> GetNodeDowntimeHistory(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NetObjectDowntime>().Where(p => p.Node.Uri == Uri).ToList();
			_NodeDowntimeHistory = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("NodeIPAddresses", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeIPAddresses NodeIPAddresses { get; set; }

		[Property("AssociatedNodeIPAddresses", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeIPAddresses> AssociatedNodeIPAddresses
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeIPAddresses>(_NodeIPAddresses as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads the IP address rows through their Node navigation. This list is independent of the
		/// scalar IP properties above.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeIPAddresses> GetNodeIPAddresses(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeIPAddresses>().Where(p => p.Node.Uri == Uri).ToList();
			_NodeIPAddresses = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("OrionServer", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OrionServers OrionServer { get; set; }

		[Property("AssociatedOrionServer", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OrionServers> AssociatedOrionServer
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OrionServers>(_OrionServer as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads server rows through their Node navigation into _OrionServer. The ReadOnly flag
		/// property above is not set from this result.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OrionServers> GetOrionServer(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OrionServers>().Where(p => p.Node.Uri == Uri).ToList();
			_OrionServer = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Its type, ResponseTime, shares its name with the ResponseTime property of this class,
		/// hence the fully qualified type.
		/// </summary>
		[Property("ResponseTimeHistory", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.ResponseTime ResponseTimeHistory { get; set; }

		[Property("AssociatedResponseTimeHistory", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.ResponseTime> AssociatedResponseTimeHistory
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ResponseTime>(_ResponseTimeHistory as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads response-time history through the Node navigation. The scalar ResponseTime
		/// statistics are not updated from it.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.ResponseTime> GetResponseTimeHistory(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.ResponseTime>().Where(p => p.Node.Uri == Uri).ToList();
			_ResponseTimeHistory = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("SNMPv3Credentials", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.SNMPv3Credentials SNMPv3Credentials { get; set; }

		[Property("AssociatedSNMPv3Credentials", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.SNMPv3Credentials> AssociatedSNMPv3Credentials
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.SNMPv3Credentials>(_SNMPv3Credentials as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads credential rows through the Node navigation and caches them like the other related
		/// lists.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.SNMPv3Credentials> GetSNMPv3Credentials(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.SNMPv3Credentials>().Where(p => p.Node.Uri == Uri).ToList();
			_SNMPv3Credentials = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("Stats", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesStats Stats { get; set; }

		[Property("AssociatedStats", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesStats> AssociatedStats
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesStats>(_Stats as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads the stats rows through the Node navigation into _Stats.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesStats> GetStats(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesStats>().Where(p => p.Node.Uri == Uri).ToList();
			_Stats = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("TechnologyPollingAssignments", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.TechnologyPollingAssignments TechnologyPollingAssignments { get; set; }

		[Property("AssociatedTechnologyPollingAssignments", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.TechnologyPollingAssignments> AssociatedTechnologyPollingAssignments
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.TechnologyPollingAssignments>(_TechnologyPollingAssignments as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads polling-assignment rows through the Node navigation into
		/// _TechnologyPollingAssignments.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.TechnologyPollingAssignments> GetTechnologyPollingAssignments(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.TechnologyPollingAssignments>().Where(p => p.Node.Uri == Uri).ToList();
			_TechnologyPollingAssignments = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("VendorInfo", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Vendors VendorInfo { get; set; }

		[Property("AssociatedVendorInfo", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Vendors> AssociatedVendorInfo
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Vendors>(_VendorInfo as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Matches Vendors through their Nodes navigation, like GetEvents, not through Node.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Vendors> GetVendorInfo(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Vendors>().Where(p => p.Nodes.Uri == Uri).ToList();
			_VendorInfo = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("Volumes", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes Volumes { get; set; }

		[Property("AssociatedVolumes", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> AssociatedVolumes
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>(_Volumes as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads volumes whose Node navigation matches this node and caches them in _Volumes.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> GetVolumes(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>().Where(p => p.Node.Uri == Uri).ToList();
			_Volumes = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("WebCommunityString", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesWebCommunityStrings WebCommunityString { get; set; }

		[Property("AssociatedWebCommunityString", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesWebCommunityStrings> AssociatedWebCommunityString
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesWebCommunityStrings>(_WebCommunityString as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads rows through the Node navigation into _WebCommunityString.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesWebCommunityStrings> GetWebCommunityString(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodesWebCommunityStrings>().Where(p => p.Node.Uri == Uri).ToList();
			_WebCommunityString = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("WebUri", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeWebUri WebUri { get; set; }

		[Property("AssociatedWebUri", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeWebUri> AssociatedWebUri
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeWebUri>(_WebUri as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads rows through the Node navigation into _WebUri.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeWebUri> GetWebUri(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.NodeWebUri>().Where(p => p.Node.Uri == Uri).ToList();
			_WebUri = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Typed as Point from the WorldMap sub-namespace.
		/// </summary>
		[Property("WorldMapPoint", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point WorldMapPoint { get; set; }

		[Property("AssociatedWorldMapPoint", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point> AssociatedWorldMapPoint
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point>(_WorldMapPoint as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Loads map points through their Node navigation into _WorldMapPoint.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point> GetWorldMapPoint(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point>().Where(p => p.Node.Uri == Uri).ToList();
			_WorldMapPoint = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Every verb wrapper names the verb as a string literal and passes the parameters through
		/// unchanged, so typos and wrong argument lists show up only at run time inside
		/// SwisEntity.Invoke.
		/// </summary>
		public static T GetCountOfElementsPerEngineForLicensing<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Nodes", "GetCountOfElementsPerEngineForLicensing", parameters);
		}

		/// <summary>
		/// Void form: the same call with the result discarded.
		/// </summary>
		public static void GetCountOfElementsPerEngineForLicensing(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Nodes", "GetCountOfElementsPerEngineForLicensing", parameters);
		}

		public static T GetScheduledListResourcesStatus<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Nodes", "GetScheduledListResourcesStatus", parameters);
		}

		public static void GetScheduledListResourcesStatus(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Nodes", "GetScheduledListResourcesStatus", parameters);
		}

		public static T ImportListResourcesResult<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Nodes", "ImportListResourcesResult", parameters);
		}

		public static void ImportListResourcesResult(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Nodes", "ImportListResourcesResult", parameters);
		}

		/// <summary>
		/// T cannot be inferred from the arguments, so callers must supply it explicitly. The nodes
		/// to poll are identified only through the parameters.
		/// </summary>
		public static T PollNow<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Nodes", "PollNow", parameters);
		}

		public static void PollNow(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Nodes", "PollNow", parameters);
		}

		/// <summary>
		/// Remanage and Unmanage are separate verbs. Nothing here checks or tracks the node's
		/// current managed state before calling either.
		/// </summary>
		public static T Remanage<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Nodes", "Remanage", parameters);
		}

		public static void Remanage(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Nodes", "Remanage", parameters);
		}

		/// <summary>
		/// ScheduleListResources, GetScheduledListResourcesStatus and ImportListResourcesResult are
		/// independent wrappers, and any required order between them is not enforced here.
		/// </summary>
		public static T ScheduleListResources<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Nodes", "ScheduleListResources", parameters);
		}

		public static void ScheduleListResources(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Nodes", "ScheduleListResources", parameters);
		}

		public static T Unmanage<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Nodes", "Unmanage", parameters);
		}

		public static void Unmanage(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Nodes", "Unmanage", parameters);
		}

		/// <summary>
		/// Creates under the literal entity name and returns SwisEntity's result without copying it
		/// into entityToCreate.
		/// </summary>
		public static Nodes Create(SwisContext db, Nodes entityToCreate)
		{
			return SwisEntity.Create<Nodes>(db, "Orion.Nodes", entityToCreate);
		}

		public Nodes Create(SwisContext db)
		{
			return SwisEntity.Create<Nodes>(db, "Orion.Nodes", this);
		}

		/// <summary>
		/// The Uri string is passed on with no null or empty check.
		/// </summary>
		public static Nodes Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Nodes>(db, Uri);
		}

		/// <summary>
		/// Only this.Uri is passed, so this object is not refreshed in place.
		/// </summary>
		public Nodes Read(SwisContext db)
		{
			return SwisEntity.Read<Nodes>(db, this.Uri);
		}

		/// <summary>
		/// propertySet is forwarded unchanged and is null by default.
		/// </summary>
		public static void Update(SwisContext db, Nodes entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, Nodes entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// The whole array is handed to SwisEntity in one call.
		/// </summary>
		public static void BulkDelete(SwisContext db, Nodes[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	}
}

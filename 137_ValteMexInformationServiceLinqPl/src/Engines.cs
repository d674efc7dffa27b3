#pragma warning disable 0108

using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	using System = global::System;

	/// <summary>
	/// The entity name in this attribute is the same string that both Create overloads pass to
	/// SwisEntity.Create, so if one is renamed the other must be changed to match.
	/// </summary>
	[EntityAttribute("Orion.Engines")]
	public class Engines : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		/// <summary>
		/// These are the backing fields for the scalar properties. Each one holds the last value
		/// set through its property. The value types are wrapped in Nullable, so a column that was
		/// never set reads as null rather than 0, false or DateTime.MinValue.
		/// </summary>
		private System.Nullable<System.Single> _AvgCPUUtil;
		private System.Nullable<System.Int32> _BusinessLayerPort;
		private System.String _CompanyName;
		private System.String _CustomerID;
		private System.String _DisplayName;
		private System.Nullable<System.Int32> _Elements;
		private System.Nullable<System.Int32> _EngineID;
		private System.String _EngineVersion;
		private System.Nullable<System.Int16> _EvalDaysLeft;
		private System.String _Evaluation;
		private System.Nullable<System.Boolean> _FIPSModeEnabled;
		private System.Nullable<System.DateTime> _FailOverActive;
		private System.String _IP;
		private System.Nullable<System.Int16> _InterfacePollInterval;
		private System.Nullable<System.Int16> _InterfaceStatPollInterval;
		private System.Nullable<System.Int32> _Interfaces;
		private System.Nullable<System.Boolean> _IsFree;
		private System.Nullable<System.DateTime> _KeepAlive;
		private System.String _LicenseKey;
		private System.Nullable<System.Int32> _LicensedElements;
		private System.Nullable<System.Int32> _MasterEngineID;
		private System.Nullable<System.Int16> _MaxPollsPerSecond;
		private System.Nullable<System.Int16> _MaxStatPollsPerSecond;
		private System.Nullable<System.Single> _MemoryUtil;
		private System.Nullable<System.Int16> _NodePollInterval;
		private System.Nullable<System.Int16> _NodeStatPollInterval;
		private System.Nullable<System.Int32> _Nodes;
		private System.String _PackageName;
		private System.Nullable<System.Int32> _Pollers;
		private System.Nullable<System.Single> _PollingCompletion;
		private System.String _PrimaryServers;
		private System.Nullable<System.DateTime> _Restart;
		private System.String _SerialNumber;
		private System.String _ServerName;
		private System.String _ServerType;
		private System.String _ServicePack;
		private System.Nullable<System.DateTime> _StartTime;
		private System.Nullable<System.Int32> _StatPollInterval;
		private System.Nullable<System.DateTime> _SysLogKeepAlive;
		private System.Nullable<System.DateTime> _TrapsKeepAlive;
		private System.Nullable<System.Int16> _VolumePollInterval;
		private System.Nullable<System.Int16> _VolumeStatPollInterval;
		private System.Nullable<System.Int32> _Volumes;
		private System.String _WindowsVersion;

		/// <summary>
		/// These are per-instance caches of related rows, typed as object so that one
		/// CastCollection route serves every related type. Only the matching Get* method writes
		/// each cache, and only the matching Associated* getter reads it.
		/// </summary>
		private List<System.Object> _Agents;
		private List<System.Object> _AssignedNodes;
		private List<System.Object> _EngineProperties;
		private List<System.Object> _Events;
		private List<System.Object> _PollingUsage;
		private List<System.Object> _ReachabilityInfo;

		public Engines()
            : base()
        {

			// Maps each public property name to its dbo.Engines path. DisplayName and ServerName
			// both map to dbo.Engines.ServerName. The MinutesSince* and navigation properties have
			// no entry. A new scalar property needs an entry here as well as a backing field and a
			// PropertyAttribute.
			propertyMapping = new Dictionary<string, string>() {
				{ "AvgCPUUtil", "dbo.Engines.AvgCPUUtil" },
				{ "BusinessLayerPort", "dbo.Engines.BusinessLayerPort" },
				{ "CompanyName", "dbo.Engines.CompanyName" },
				{ "CustomerID", "dbo.Engines.CustomerID" },
				{ "DisplayName", "dbo.Engines.ServerName" },
				{ "Elements", "dbo.Engines.Elements" },
				{ "EngineID", "dbo.Engines.EngineID" },
				{ "EngineVersion", "dbo.Engines.EngineVersion" },
				{ "EvalDaysLeft", "dbo.Engines.EvalDaysLeft" },
				{ "Evaluation", "dbo.Engines.Evaluation" },
				{ "FIPSModeEnabled", "dbo.Engines.FIPSModeEnabled" },
				{ "FailOverActive", "dbo.Engines.FailOverActive" },
				{ "IP", "dbo.Engines.IP" },
				{ "InterfacePollInterval", "dbo.Engines.InterfacePollInterval" },
				{ "InterfaceStatPollInterval", "dbo.Engines.InterfaceStatPollInterval" },
				{ "Interfaces", "dbo.Engines.Interfaces" },
				{ "IsFree", "dbo.Engines.IsFree" },
				{ "KeepAlive", "dbo.Engines.KeepAlive" },
				{ "LicenseKey", "dbo.Engines.LicenseKey" },
				{ "LicensedElements", "dbo.Engines.LicensedElements" },
				{ "MasterEngineID", "dbo.Engines.MasterEngineID" },
				{ "MaxPollsPerSecond", "dbo.Engines.MaxPollsPerSecond" },
				{ "MaxStatPollsPerSecond", "dbo.Engines.MaxStatPollsPerSecond" },
				{ "MemoryUtil", "dbo.Engines.MemoryUtil" },
				{ "NodePollInterval", "dbo.Engines.NodePollInterval" },
				{ "NodeStatPollInterval", "dbo.Engines.NodeStatPollInterval" },
				{ "Nodes", "dbo.Engines.Nodes" },
				{ "PackageName", "dbo.Engines.PackageName" },
				{ "Pollers", "dbo.Engines.Pollers" },
				{ "PollingCompletion", "dbo.Engines.PollingCompletion" },
				{ "PrimaryServers", "dbo.Engines.PrimaryServers" },
				{ "Restart", "dbo.Engines.Restart" },
				{ "SerialNumber", "dbo.Engines.SerialNumber" },
				{ "ServerName", "dbo.Engines.ServerName" },
				{ "ServerType", "dbo.Engines.ServerType" },
				{ "ServicePack", "dbo.Engines.ServicePack" },
				{ "StartTime", "dbo.Engines.StartTime" },
				{ "StatPollInterval", "dbo.Engines.StatPollInterval" },
				{ "SysLogKeepAlive", "dbo.Engines.SysLogKeepAlive" },
				{ "TrapsKeepAlive", "dbo.Engines.TrapsKeepAlive" },
				{ "VolumePollInterval", "dbo.Engines.VolumePollInterval" },
				{ "VolumeStatPollInterval", "dbo.Engines.VolumeStatPollInterval" },
				{ "Volumes", "dbo.Engines.Volumes" },
				{ "WindowsVersion", "dbo.Engines.WindowsVersion" },
			};
        }
		/// <summary>
		/// Every scalar property below follows this shape: the getter returns the backing field,
		/// and the setter passes the attribute's name and the value to base.SetValue before storing
		/// it.
		/// </summary>
		[PropertyAttribute("AvgCPUUtil")]
		public System.Nullable<System.Single> AvgCPUUtil
		{
			get { return this._AvgCPUUtil; }
			set
			{
				// SetValue runs before the field is assigned, so if it throws, the field keeps its
				// old value and the getter still returns that value.
				base.SetValue("AvgCPUUtil", value);
				this._AvgCPUUtil = value;
			}
		}

		[PropertyAttribute("BusinessLayerPort")]
		public System.Nullable<System.Int32> BusinessLayerPort
		{
			get { return this._BusinessLayerPort; }
			set
			{
				base.SetValue("BusinessLayerPort", value);
				this._BusinessLayerPort = value;
			}
		}

		[PropertyAttribute("CompanyName")]
		public System.String CompanyName
		{
			get { return this._CompanyName; }
			set
			{
				base.SetValue("CompanyName", value);
				this._CompanyName = value;
			}
		}

		[PropertyAttribute("CustomerID")]
		public System.String CustomerID
		{
			get { return this._CustomerID; }
			set
			{
				base.SetValue("CustomerID", value);
				this._CustomerID = value;
			}
		}

		/// <summary>
		/// Its name is DisplayName, but the constructor maps it to the same dbo.Engines.ServerName
		/// path as ServerName. Its setter still calls SetValue under the name "DisplayName".
		/// </summary>
		[PropertyAttribute("DisplayName")]
		public System.String DisplayName
		{
			get { return this._DisplayName; }
			set
			{
				base.SetValue("DisplayName", value);
				this._DisplayName = value;
			}
		}

		[PropertyAttribute("Elements")]
		public System.Nullable<System.Int32> Elements
		{
			get { return this._Elements; }
			set
			{
				base.SetValue("Elements", value);
				this._Elements = value;
			}
		}

		/// <summary>
		/// Key = true makes EngineID the key property. It is the only property in this class with
		/// that flag.
		/// </summary>
		[PropertyAttribute("EngineID", Key = true)]
		public System.Nullable<System.Int32> EngineID
		{
			get { return this._EngineID; }
			set
			{
				base.SetValue("EngineID", value);
				this._EngineID = value;
			}
		}

		[PropertyAttribute("EngineVersion")]
		public System.String EngineVersion
		{
			get { return this._EngineVersion; }
			set
			{
				base.SetValue("EngineVersion", value);
				this._EngineVersion = value;
			}
		}

		/// <summary>
		/// Held as Int16, so this property can only carry values from -32768 to 32767.
		/// </summary>
		[PropertyAttribute("EvalDaysLeft")]
		public System.Nullable<System.Int16> EvalDaysLeft
		{
			get { return this._EvalDaysLeft; }
			set
			{
				base.SetValue("EvalDaysLeft", value);
				this._EvalDaysLeft = value;
			}
		}

		[PropertyAttribute("Evaluation")]
		public System.String Evaluation
		{
			get { return this._Evaluation; }
			set
			{
				base.SetValue("Evaluation", value);
				this._Evaluation = value;
			}
		}

		[PropertyAttribute("FIPSModeEnabled")]
		public System.Nullable<System.Boolean> FIPSModeEnabled
		{
			get { return this._FIPSModeEnabled; }
			set
			{
				base.SetValue("FIPSModeEnabled", value);
				this._FIPSModeEnabled = value;
			}
		}

		/// <summary>
		/// Like KeepAlive, Restart, StartTime, SysLogKeepAlive and TrapsKeepAlive, this is a
		/// nullable DateTime that has a matching read-only MinutesSince* property further down.
		/// </summary>
		[PropertyAttribute("FailOverActive")]
		public System.Nullable<System.DateTime> FailOverActive
		{
			get { return this._FailOverActive; }
			set
			{
				base.SetValue("FailOverActive", value);
				this._FailOverActive = value;
			}
		}

		[PropertyAttribute("IP")]
		public System.String IP
		{
			get { return this._IP; }
			set
			{
				base.SetValue("IP", value);
				this._IP = value;
			}
		}

		[PropertyAttribute("InterfacePollInterval")]
		public System.Nullable<System.Int16> InterfacePollInterval
		{
			get { return this._InterfacePollInterval; }
			set
			{
				base.SetValue("InterfacePollInterval", value);
				this._InterfacePollInterval = value;
			}
		}

		[PropertyAttribute("InterfaceStatPollInterval")]
		public System.Nullable<System.Int16> InterfaceStatPollInterval
		{
			get { return this._InterfaceStatPollInterval; }
			set
			{
				base.SetValue("InterfaceStatPollInterval", value);
				this._InterfaceStatPollInterval = value;
			}
		}

		[PropertyAttribute("Interfaces")]
		public System.Nullable<System.Int32> Interfaces
		{
			get { return this._Interfaces; }
			set
			{
				base.SetValue("Interfaces", value);
				this._Interfaces = value;
			}
		}

		[PropertyAttribute("IsFree")]
		public System.Nullable<System.Boolean> IsFree
		{
			get { return this._IsFree; }
			set
			{
				base.SetValue("IsFree", value);
				this._IsFree = value;
			}
		}

		[PropertyAttribute("KeepAlive")]
		public System.Nullable<System.DateTime> KeepAlive
		{
			get { return this._KeepAlive; }
			set
			{
				base.SetValue("KeepAlive", value);
				this._KeepAlive = value;
			}
		}

		[PropertyAttribute("LicenseKey")]
		public System.String LicenseKey
		{
			get { return this._LicenseKey; }
			set
			{
				base.SetValue("LicenseKey", value);
				this._LicenseKey = value;
			}
		}

		[PropertyAttribute("LicensedElements")]
		public System.Nullable<System.Int32> LicensedElements
		{
			get { return this._LicensedElements; }
			set
			{
				base.SetValue("LicensedElements", value);
				this._LicensedElements = value;
			}
		}

		[PropertyAttribute("MasterEngineID")]
		public System.Nullable<System.Int32> MasterEngineID
		{
			get { return this._MasterEngineID; }
			set
			{
				base.SetValue("MasterEngineID", value);
				this._MasterEngineID = value;
			}
		}

		[PropertyAttribute("MaxPollsPerSecond")]
		public System.Nullable<System.Int16> MaxPollsPerSecond
		{
			get { return this._MaxPollsPerSecond; }
			set
			{
				base.SetValue("MaxPollsPerSecond", value);
				this._MaxPollsPerSecond = value;
			}
		}

		[PropertyAttribute("MaxStatPollsPerSecond")]
		public System.Nullable<System.Int16> MaxStatPollsPerSecond
		{
			get { return this._MaxStatPollsPerSecond; }
			set
			{
				base.SetValue("MaxStatPollsPerSecond", value);
				this._MaxStatPollsPerSecond = value;
			}
		}

		[PropertyAttribute("MemoryUtil")]
		public System.Nullable<System.Single> MemoryUtil
		{
			get { return this._MemoryUtil; }
			set
			{
				base.SetValue("MemoryUtil", value);
				this._MemoryUtil = value;
			}
		}

		/// <summary>
		/// The six MinutesSince* members are auto-properties marked ReadOnly. They do not call
		/// SetValue and have no propertyMapping entry, so assigning them changes only the local
		/// value.
		/// </summary>
		[PropertyAttribute("MinutesSinceFailOverActive", ReadOnly = true)]
		public System.Nullable<System.Int32> MinutesSinceFailOverActive { get; set; }

		[PropertyAttribute("MinutesSinceKeepAlive", ReadOnly = true)]
		public System.Nullable<System.Int32> MinutesSinceKeepAlive { get; set; }

		[PropertyAttribute("MinutesSinceRestart", ReadOnly = true)]
		public System.Nullable<System.Int32> MinutesSinceRestart { get; set; }

		[PropertyAttribute("MinutesSinceStartTime", ReadOnly = true)]
		public System.Nullable<System.Int32> MinutesSinceStartTime { get; set; }

		[PropertyAttribute("MinutesSinceSysLogKeepAlive", ReadOnly = true)]
		public System.Nullable<System.Int32> MinutesSinceSysLogKeepAlive { get; set; }

		[PropertyAttribute("MinutesSinceTrapsKeepAlive", ReadOnly = true)]
		public System.Nullable<System.Int32> MinutesSinceTrapsKeepAlive { get; set; }

		/// <summary>
		/// NodePollInterval and NodeStatPollInterval follow the same setter pattern as the
		/// interface and volume intervals. All four are Int16.
		/// </summary>
		[PropertyAttribute("NodePollInterval")]
		public System.Nullable<System.Int16> NodePollInterval
		{
			get { return this._NodePollInterval; }
			set
			{
				base.SetValue("NodePollInterval", value);
				this._NodePollInterval = value;
			}
		}

		[PropertyAttribute("NodeStatPollInterval")]
		public System.Nullable<System.Int16> NodeStatPollInterval
		{
			get { return this._NodeStatPollInterval; }
			set
			{
				base.SetValue("NodeStatPollInterval", value);
				this._NodeStatPollInterval = value;
			}
		}

		[PropertyAttribute("Nodes")]
		public System.Nullable<System.Int32> Nodes
		{
			get { return this._Nodes; }
			set
			{
				base.SetValue("Nodes", value);
				this._Nodes = value;
			}
		}

		[PropertyAttribute("PackageName")]
		public System.String PackageName
		{
			get { return this._PackageName; }
			set
			{
				base.SetValue("PackageName", value);
				this._PackageName = value;
			}
		}

		[PropertyAttribute("Pollers")]
		public System.Nullable<System.Int32> Pollers
		{
			get { return this._Pollers; }
			set
			{
				base.SetValue("Pollers", value);
				this._Pollers = value;
			}
		}

		[PropertyAttribute("PollingCompletion")]
		public System.Nullable<System.Single> PollingCompletion
		{
			get { return this._PollingCompletion; }
			set
			{
				base.SetValue("PollingCompletion", value);
				this._PollingCompletion = value;
			}
		}

		[PropertyAttribute("PrimaryServers")]
		public System.String PrimaryServers
		{
			get { return this._PrimaryServers; }
			set
			{
				base.SetValue("PrimaryServers", value);
				this._PrimaryServers = value;
			}
		}

		[PropertyAttribute("Restart")]
		public System.Nullable<System.DateTime> Restart
		{
			get { return this._Restart; }
			set
			{
				base.SetValue("Restart", value);
				this._Restart = value;
			}
		}

		[PropertyAttribute("SerialNumber")]
		public System.String SerialNumber
		{
			get { return this._SerialNumber; }
			set
			{
				base.SetValue("SerialNumber", value);
				this._SerialNumber = value;
			}
		}

		[PropertyAttribute("ServerName")]
		public System.String ServerName
		{
			get { return this._ServerName; }
			set
			{
				base.SetValue("ServerName", value);
				this._ServerName = value;
			}
		}

		[PropertyAttribute("ServerType")]
		public System.String ServerType
		{
			get { return this._ServerType; }
			set
			{
				base.SetValue("ServerType", value);
				this._ServerType = value;
			}
		}

		[PropertyAttribute("ServicePack")]
		public System.String ServicePack
		{
			get { return this._ServicePack; }
			set
			{
				base.SetValue("ServicePack", value);
				this._ServicePack = value;
			}
		}

		[PropertyAttribute("StartTime")]
		public System.Nullable<System.DateTime> StartTime
		{
			get { return this._StartTime; }
			set
			{
				base.SetValue("StartTime", value);
				this._StartTime = value;
			}
		}

		/// <summary>
		/// This interval is Int32, while the per-kind poll intervals are Int16. A value such as
		/// 40000 therefore fits here but would not fit in NodePollInterval.
		/// </summary>
		[PropertyAttribute("StatPollInterval")]
		public System.Nullable<System.Int32> StatPollInterval
		{
			get { return this._StatPollInterval; }
			set
			{
				base.SetValue("StatPollInterval", value);
				this._StatPollInterval = value;
			}
		}

		[PropertyAttribute("SysLogKeepAlive")]
		public System.Nullable<System.DateTime> SysLogKeepAlive
		{
			get { return this._SysLogKeepAlive; }
			set
			{
				base.SetValue("SysLogKeepAlive", value);
				this._SysLogKeepAlive = value;
			}
		}

		[PropertyAttribute("TrapsKeepAlive")]
		public System.Nullable<System.DateTime> TrapsKeepAlive
		{
			get { return this._TrapsKeepAlive; }
			set
			{
				base.SetValue("TrapsKeepAlive", value);
				this._TrapsKeepAlive = value;
			}
		}

		[PropertyAttribute("VolumePollInterval")]
		public System.Nullable<System.Int16> VolumePollInterval
		{
			get { return this._VolumePollInterval; }
			set
			{
				base.SetValue("VolumePollInterval", value);
				this._VolumePollInterval = value;
			}
		}

		[PropertyAttribute("VolumeStatPollInterval")]
		public System.Nullable<System.Int16> VolumeStatPollInterval
		{
			get { return this._VolumeStatPollInterval; }
			set
			{
				base.SetValue("VolumeStatPollInterval", value);
				this._VolumeStatPollInterval = value;
			}
		}

		[PropertyAttribute("Volumes")]
		public System.Nullable<System.Int32> Volumes
		{
			get { return this._Volumes; }
			set
			{
				base.SetValue("Volumes", value);
				this._Volumes = value;
			}
		}

		[PropertyAttribute("WindowsVersion")]
		public System.String WindowsVersion
		{
			get { return this._WindowsVersion; }
			set
			{
				base.SetValue("WindowsVersion", value);
				this._WindowsVersion = value;
			}
		}

		/// <summary>
		/// This single-valued navigation property is a plain auto-property, separate from the
		/// _Agents cache. Setting it does not fill AssociatedAgents, and calling GetAgents does not
		/// set it.
		/// </summary>
		[PropertyAttribute("Agents", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent Agents { get; set; }

		/// <summary>
		/// This property has a getter only. Callers cannot assign the collection and must fill it
		/// through GetAgents(ctx).
		/// </summary>
		[PropertyAttribute("AssociatedAgents", NavigationPropertyCollection = true)]
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent> AssociatedAgents
		{
			get
            {
				// Turns the object-typed cache into Agent items. No query runs here, so the result
				// reflects whatever GetAgents last stored.
				var entityCollection = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent>(_Agents);
                // The ?. operator returns null when CastCollection returns null. Otherwise ToList
                // builds a new list on every read, so adding or removing items in the result
                // leaves the cache unchanged.
                return entityCollection?.ToList();
			}
		}

		/// <summary>
		/// Loads every Agent whose Engine.Uri equals this entity's Uri, stores the rows as the
		/// AssociatedAgents cache, and returns the same list.
		/// </summary>
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent> GetAgents(SwisContext ctx)
		{
			// Both checks run before any query is built, so an unusable context or an entity with
			// no Uri fails right away with ArgumentNullException.
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			// An empty Uri is rejected in the same way as a null one. The entity therefore needs a
			// Uri, for example from Read or from a query result, before any Get* method is called.
			if (string.IsNullOrEmpty(Uri)) { throw new ArgumentNullException("Uri"); }

			// ToList runs the query immediately. If nothing matches, the result is an empty list,
			// not null, and the cache is replaced with that empty set.
			var resultSet = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement.Agent>().Where(p => p.Engine.Uri == this.Uri).ToList();
			// The cache is overwritten, not merged, so a second call replaces the rows from the
			// first call entirely.
			_Agents = base.CastCollection<Object>(resultSet);
			return resultSet;
		}

		[PropertyAttribute("AssignedNodes", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes AssignedNodes { get; set; }

		/// <summary>
		/// Same cache-only getter pattern as AssociatedAgents, here over the Nodes rows stored by
		/// GetAssignedNodes.
		/// </summary>
		[PropertyAttribute("AssociatedAssignedNodes", NavigationPropertyCollection = true)]
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedAssignedNodes
		{
			get
            {
				var entityCollection = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>(_AssignedNodes);
                return entityCollection?.ToList();
			}
		}

		/// <summary>
		/// Same steps as GetAgents, querying Nodes whose Engine.Uri matches this Uri and refilling
		/// _AssignedNodes.
		/// </summary>
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetAssignedNodes(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(Uri)) { throw new ArgumentNullException("Uri"); }

			var resultSet = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>().Where(p => p.Engine.Uri == this.Uri).ToList();
			_AssignedNodes = base.CastCollection<Object>(resultSet);
			return resultSet;
		}

		[PropertyAttribute("EngineProperties", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.EngineProperties EngineProperties { get; set; }

		/// <summary>
		/// Returns the rows last cached by GetEngineProperties, or whatever CastCollection gives
		/// for a cache that was never filled.
		/// </summary>
		[PropertyAttribute("AssociatedEngineProperties", NavigationPropertyCollection = true)]
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.EngineProperties> AssociatedEngineProperties
		{
			get
            {
				var entityCollection = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.EngineProperties>(_EngineProperties);
                return entityCollection?.ToList();
			}
		}

		/// <summary>
		/// Queries EngineProperties rows linked to this engine by Uri. It replaces
		/// _EngineProperties each time and returns the freshly loaded list.
		/// </summary>
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.EngineProperties> GetEngineProperties(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(Uri)) { throw new ArgumentNullException("Uri"); }

			var resultSet = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.EngineProperties>().Where(p => p.Engine.Uri == this.Uri).ToList();
			_EngineProperties = base.CastCollection<Object>(resultSet);
			return resultSet;
		}

		[PropertyAttribute("Events", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events Events { get; set; }

		/// <summary>
		/// Reads only the _Events cache. Calling it repeatedly never contacts the context.
		/// </summary>
		[PropertyAttribute("AssociatedEvents", NavigationPropertyCollection = true)]
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events> AssociatedEvents
		{
			get
            {
				var entityCollection = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events>(_Events);
                return entityCollection?.ToList();
			}
		}

		/// <summary>
		/// Loads every Events row whose Engine.Uri equals this Uri. The whole result is
		/// materialized into a list and cached in _Events.
		/// </summary>
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events> GetEvents(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(Uri)) { throw new ArgumentNullException("Uri"); }

			var resultSet = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Events>().Where(p => p.Engine.Uri == this.Uri).ToList();
			_Events = base.CastCollection<Object>(resultSet);
			return resultSet;
		}

		[PropertyAttribute("PollingUsage", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.PollingUsage PollingUsage { get; set; }

		/// <summary>
		/// Cache-only view over the PollingUsage rows stored by GetPollingUsage.
		/// </summary>
		[PropertyAttribute("AssociatedPollingUsage", NavigationPropertyCollection = true)]
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.PollingUsage> AssociatedPollingUsage
		{
			get
            {
				var entityCollection = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.PollingUsage>(_PollingUsage);
                return entityCollection?.ToList();
			}
		}

		/// <summary>
		/// Same guard, query and cache-replace sequence as the other Get* methods, here for
		/// PollingUsage.
		/// </summary>
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.PollingUsage> GetPollingUsage(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(Uri)) { throw new ArgumentNullException("Uri"); }

			var resultSet = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.PollingUsage>().Where(p => p.Engine.Uri == this.Uri).ToList();
			_PollingUsage = base.CastCollection<Object>(resultSet);
			return resultSet;
		}

		[PropertyAttribute("ReachabilityInfo", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.ReachabilityInfo ReachabilityInfo { get; set; }

		/// <summary>
		/// Cache-only view over the ReachabilityInfo rows stored by GetReachabilityInfo.
		/// </summary>
		[PropertyAttribute("AssociatedReachabilityInfo", NavigationPropertyCollection = true)]
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ReachabilityInfo> AssociatedReachabilityInfo
		{
			get
            {
				var entityCollection = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ReachabilityInfo>(_ReachabilityInfo);
                return entityCollection?.ToList();
			}
		}

		/// <summary>
		/// Same guard, query and cache-replace sequence, here for ReachabilityInfo. This is the
		/// last navigation loader in the class.
		/// </summary>
		public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ReachabilityInfo> GetReachabilityInfo(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(Uri)) { throw new ArgumentNullException("Uri"); }

			var resultSet = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.ReachabilityInfo>().Where(p => p.Engine.Uri == this.Uri).ToList();
			_ReachabilityInfo = base.CastCollection<Object>(resultSet);
			return resultSet;
		}

		/// <summary>
		/// Static form: passes the given instance and the "Orion.Engines" type name to
		/// SwisEntity.Create and returns the Engines object that call produces.
		/// </summary>
		public static Engines Create(SwisContext db, Engines entityToCreate)
		{
			return SwisEntity.Create<Engines>(db, "Orion.Engines", entityToCreate);
		}

		/// <summary>
		/// Instance form of Create. It passes this object as the entity to create and returns what
		/// SwisEntity.Create returns, which the caller should use in place of this.
		/// </summary>
		public Engines Create(SwisContext db)
		{
			return SwisEntity.Create<Engines>(db, "Orion.Engines", this);
		}

		/// <summary>
		/// Inside this method, the Uri parameter hides the inherited Uri property, so the lookup
		/// uses the caller's argument.
		/// </summary>
		public static Engines Read(SwisContext db, System.String Uri)
		{
			return SwisEntity.Read<Engines>(db, Uri);
		}

		public Engines Read(SwisContext db)
		{
			// Reads again using this instance's own Uri and returns a separate Engines result.
			// This object's fields are not changed by this method.
			return SwisEntity.Read<Engines>(db, Uri);
		}

		/// <summary>
		/// propertySet defaults to null and is passed through unchanged. Which properties are
		/// written when it is null or non-null is decided by SwisEntity.Update.
		/// </summary>
		public static void Update(SwisContext db, Engines entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Instance form of Update. It sends this object and the optional propertySet to
		/// SwisEntity.Update.
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Static form: passes the single given entity to SwisEntity.Delete.
		/// </summary>
		public static void Delete(SwisContext db, Engines entityToDelete)
		{
        	SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Passes the whole array in one SwisEntity.BulkDelete call instead of calling Delete once
		/// per element.
		/// </summary>
		public static void BulkDelete(SwisContext db, Engines[] entitiesToDelete)
		{
        	SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Instance form of Delete. It passes this object to SwisEntity.Delete.
		/// </summary>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}

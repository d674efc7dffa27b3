/*
 * Represents one agent record of the entity type named in the Entity attribute as typed
 * properties, so it can be queried through a SwisContext and written back through the helpers at
 * the end. Each scalar property keeps its value in a private field and, on every set, first hands
 * the property name and the new value to the base class's SetValue. Related nodes are not loaded
 * with the agent: GetNode queries them on demand and caches the result in _Node, which
 * AssociatedNode then reads. Every create, read, update, delete and invoke helper forwards
 * straight to SwisEntity.
 */
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement
{
	[Entity("Orion.AgentManagement.Agent")]
	public partial class Agent: EntityBase, ISwisEntity
	{
		/// <summary>
		/// Backing fields for the scalar properties. Every value type is wrapped in Nullable, so a
		/// property can hold null instead of a default such as 0, false or DateTime.MinValue. In
		/// this class the fields are written only by the property setters. System is spelled as
		/// global::System because, inside this namespace, the bare name System would resolve to the
		/// plugin's own System namespace one level up.
		/// </summary>
		private string _AgentId;
		private global::System.Nullable<int> _Audited;
		private global::System.Nullable<global::System.DateTime> _BlockUntil;
		private global::System.Nullable<bool> _CommunicationEncrypted;
		private global::System.Nullable<bool> _DMIInfoCompletePoll;
		private global::System.Nullable<global::System.DateTime> _DMIInfoCompletePollOverrideTime;
		private global::System.Nullable<bool> _DetailsCompletePoll;
		private global::System.Nullable<global::System.DateTime> _DetailsCompletePollOverrideTime;
		private global::System.Nullable<int> _EngineId;
		private global::System.Nullable<global::System.Guid> _EngineInstanceId;
		private global::System.Nullable<bool> _FirewallTraversalEnabled;
		private global::System.Nullable<global::System.DateTime> _IPAddressDiscovered;
		private global::System.Nullable<global::System.Guid> _IPAddressGUID;
		private string _IP_Address;
		private global::System.Nullable<bool> _InboundConnection;
		private global::System.Nullable<int> _InstalledAgentPluginsPollingInterval;
		private string _InstalledAgentPluginsVersion;
		private global::System.Nullable<global::System.DateTime> _InstalledAgentPluginsVersionDiscovered;
		private global::System.Nullable<global::System.DateTime> _InstalledAgentPluginsVersionOverrideTime;
		private global::System.Nullable<bool> _LEFirewallInstallationCompleted;
		private global::System.Nullable<global::System.DateTime> _LastAgentRegistration;
		private global::System.Nullable<global::System.DateTime> _LastSyncTimeUTC;
		private global::System.Nullable<bool> _LastSyncWithCockpitCompleteSuccess;
		private global::System.Nullable<long> _Memory;
		private global::System.Nullable<long> _MemoryExtended;
		private string _Name;
		private string _OSFamily;
		private global::System.Nullable<int> _OSProductId;
		private global::System.Nullable<global::System.Guid> _OggInstanceId;
		private global::System.Nullable<bool> _OverwriteAPM;
		private global::System.Nullable<bool> _OverwriteOM;
		private global::System.Nullable<bool> _OverwriteServiceDesk;
		private global::System.Nullable<bool> _OverwriteVIM;
		private string _PendingAgentPlugins;
		private global::System.Nullable<global::System.DateTime> _PendingAgentPluginsDetected;
		private global::System.Nullable<int> _PluginPollingInterval;
		private string _PluginsVersion;
		private global::System.Nullable<global::System.DateTime> _PluginsVersionDiscovered;
		private global::System.Nullable<global::System.DateTime> _PluginsVersionOverrideTime;
		private string _PrivLevel;
		private global::System.Nullable<int> _ReconnectAttempts;
		private global::System.Nullable<global::System.DateTime> _RegistrationInProgressStartTime;
		private global::System.Nullable<bool> _RegistrationInProgressType;
		private string _RegistrationStatus;
		private global::System.Nullable<bool> _TcpListenerNamedPipeEnabled;
		private string _TechnologyManifestVersion;
		private global::System.Nullable<global::System.Guid> _UniqueId;
		private global::System.Nullable<int> _UnmanageDuringSyncInProgress;
		private string _Vendor;
		private string _Version;
		/// <summary>
		/// Stays null until GetNode succeeds, and each GetNode call replaces it wholesale. It is
		/// typed as List&lt;object&gt; and is converted back to Nodes only when AssociatedNode is
		/// read.
		/// </summary>
		private global::System.Collections.Generic.List<object> _Node;
		/// <summary>
		/// Reads the cache only and runs no query. The result reflects the last GetNode call, and
		/// null is returned whenever CastCollection yields null, for example when nothing has been
		/// cached yet.
		/// </summary>
		[Property("AssociatedNode", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedNode
		{ 
			get 
			{
				// The as IList cast always succeeds for a List<object>, and it passes null through
				// while _Node has not been filled.
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>(_Node as global::System.Collections.IList);
				// ToList builds a new list on every read, so adding or removing items in the
				// returned list does not change _Node; the entities themselves are the same
				// objects.
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Queries every Nodes entity whose Agent navigation Uri equals this agent's Uri, caches
		/// the list for AssociatedNode and returns it. Each call queries again and overwrites the
		/// cache. A context and a non-empty Uri on this agent are both required.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetNode(SwisContext ctx)
		{
			// The context check comes first, so a call with both a null context and no Uri reports
			// ctx.
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			// Null and empty Uri are treated alike. The exception carries the name Uri even though
			// it is a property, not a parameter of this method.
			if (string.IsNullOrEmpty(this.Uri))
				throw new global::System.ArgumentNullException("Uri");

			// ToList runs the query at once. The lambda captures this, so the Uri compared is the
			// one this agent holds at that moment.
			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>().Where(p => p.Agent.Uri == this.Uri).ToList();
			// The cache is written only after the query has returned, so a query that throws
			// leaves the previous cache in place.
			this._Node = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		/// <summary>
		/// Each setter in this class passes SetValue the same literal as its Property attribute, so
		/// renaming a property means changing both strings together. AgentId is a plain string
		/// here.
		/// </summary>
		[Property("AgentId")]
		public string AgentId
		{
			get
			{
				return _AgentId;
			}
			set
			{
				// SetValue runs before the field is assigned, so if it throws, the property keeps
				// its previous value.
				base.SetValue("AgentId", value);
				_AgentId = value;
			}
		}

		/// <summary>
		/// Nullable int. Like every setter here, it accepts any value, including null, without a
		/// range check.
		/// </summary>
		[Property("Audited")]
		public global::System.Nullable<int> Audited
		{
			get
			{
				return _Audited;
			}
			set
			{
				base.SetValue("Audited", value);
				_Audited = value;
			}
		}

		/// <summary>
		/// The DateTime is stored exactly as given: the setter neither checks nor converts
		/// DateTime.Kind. The same holds for every DateTime property in this class.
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
		/// A nullable bool has three distinct states (true, false and null), and the setter does
		/// not fold null into false.
		/// </summary>
		[Property("CommunicationEncrypted")]
		public global::System.Nullable<bool> CommunicationEncrypted
		{
			get
			{
				return _CommunicationEncrypted;
			}
			set
			{
				base.SetValue("CommunicationEncrypted", value);
				_CommunicationEncrypted = value;
			}
		}

		[Property("DMIInfoCompletePoll")]
		public global::System.Nullable<bool> DMIInfoCompletePoll
		{
			get
			{
				return _DMIInfoCompletePoll;
			}
			set
			{
				base.SetValue("DMIInfoCompletePoll", value);
				_DMIInfoCompletePoll = value;
			}
		}

		[Property("DMIInfoCompletePollOverrideTime")]
		public global::System.Nullable<global::System.DateTime> DMIInfoCompletePollOverrideTime
		{
			get
			{
				return _DMIInfoCompletePollOverrideTime;
			}
			set
			{
				base.SetValue("DMIInfoCompletePollOverrideTime", value);
				_DMIInfoCompletePollOverrideTime = value;
			}
		}

		[Property("DetailsCompletePoll")]
		public global::System.Nullable<bool> DetailsCompletePoll
		{
			get
			{
				return _DetailsCompletePoll;
			}
			set
			{
				base.SetValue("DetailsCompletePoll", value);
				_DetailsCompletePoll = value;
			}
		}

		[Property("DetailsCompletePollOverrideTime")]
		public global::System.Nullable<global::System.DateTime> DetailsCompletePollOverrideTime
		{
			get
			{
				return _DetailsCompletePollOverrideTime;
			}
			set
			{
				base.SetValue("DetailsCompletePollOverrideTime", value);
				_DetailsCompletePollOverrideTime = value;
			}
		}

		[Property("EngineId")]
		public global::System.Nullable<int> EngineId
		{
			get
			{
				return _EngineId;
			}
			set
			{
				base.SetValue("EngineId", value);
				_EngineId = value;
			}
		}

		/// <summary>
		/// A nullable Guid keeps null and Guid.Empty apart, and the setter does not translate one
		/// into the other.
		/// </summary>
		[Property("EngineInstanceId")]
		public global::System.Nullable<global::System.Guid> EngineInstanceId
		{
			get
			{
				return _EngineInstanceId;
			}
			set
			{
				base.SetValue("EngineInstanceId", value);
				_EngineInstanceId = value;
			}
		}

		[Property("FirewallTraversalEnabled")]
		public global::System.Nullable<bool> FirewallTraversalEnabled
		{
			get
			{
				return _FirewallTraversalEnabled;
			}
			set
			{
				base.SetValue("FirewallTraversalEnabled", value);
				_FirewallTraversalEnabled = value;
			}
		}

		[Property("IPAddressDiscovered")]
		public global::System.Nullable<global::System.DateTime> IPAddressDiscovered
		{
			get
			{
				return _IPAddressDiscovered;
			}
			set
			{
				base.SetValue("IPAddressDiscovered", value);
				_IPAddressDiscovered = value;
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
		/// IP_Address is a plain string, and no format check happens on set.
		/// </summary>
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

		[Property("InboundConnection")]
		public global::System.Nullable<bool> InboundConnection
		{
			get
			{
				return _InboundConnection;
			}
			set
			{
				base.SetValue("InboundConnection", value);
				_InboundConnection = value;
			}
		}

		/// <summary>
		/// No unit or bounds are enforced for this interval. Zero, negative values and null all
		/// pass straight to SetValue.
		/// </summary>
		[Property("InstalledAgentPluginsPollingInterval")]
		public global::System.Nullable<int> InstalledAgentPluginsPollingInterval
		{
			get
			{
				return _InstalledAgentPluginsPollingInterval;
			}
			set
			{
				base.SetValue("InstalledAgentPluginsPollingInterval", value);
				_InstalledAgentPluginsPollingInterval = value;
			}
		}

		[Property("InstalledAgentPluginsVersion")]
		public string InstalledAgentPluginsVersion
		{
			get
			{
				return _InstalledAgentPluginsVersion;
			}
			set
			{
				base.SetValue("InstalledAgentPluginsVersion", value);
				_InstalledAgentPluginsVersion = value;
			}
		}

		[Property("InstalledAgentPluginsVersionDiscovered")]
		public global::System.Nullable<global::System.DateTime> InstalledAgentPluginsVersionDiscovered
		{
			get
			{
				return _InstalledAgentPluginsVersionDiscovered;
			}
			set
			{
				base.SetValue("InstalledAgentPluginsVersionDiscovered", value);
				_InstalledAgentPluginsVersionDiscovered = value;
			}
		}

		[Property("InstalledAgentPluginsVersionOverrideTime")]
		public global::System.Nullable<global::System.DateTime> InstalledAgentPluginsVersionOverrideTime
		{
			get
			{
				return _InstalledAgentPluginsVersionOverrideTime;
			}
			set
			{
				base.SetValue("InstalledAgentPluginsVersionOverrideTime", value);
				_InstalledAgentPluginsVersionOverrideTime = value;
			}
		}

		[Property("LEFirewallInstallationCompleted")]
		public global::System.Nullable<bool> LEFirewallInstallationCompleted
		{
			get
			{
				return _LEFirewallInstallationCompleted;
			}
			set
			{
				base.SetValue("LEFirewallInstallationCompleted", value);
				_LEFirewallInstallationCompleted = value;
			}
		}

		[Property("LastAgentRegistration")]
		public global::System.Nullable<global::System.DateTime> LastAgentRegistration
		{
			get
			{
				return _LastAgentRegistration;
			}
			set
			{
				base.SetValue("LastAgentRegistration", value);
				_LastAgentRegistration = value;
			}
		}

		[Property("LastSyncTimeUTC")]
		public global::System.Nullable<global::System.DateTime> LastSyncTimeUTC
		{
			get
			{
				return _LastSyncTimeUTC;
			}
			set
			{
				base.SetValue("LastSyncTimeUTC", value);
				_LastSyncTimeUTC = value;
			}
		}

		[Property("LastSyncWithCockpitCompleteSuccess")]
		public global::System.Nullable<bool> LastSyncWithCockpitCompleteSuccess
		{
			get
			{
				return _LastSyncWithCockpitCompleteSuccess;
			}
			set
			{
				base.SetValue("LastSyncWithCockpitCompleteSuccess", value);
				_LastSyncWithCockpitCompleteSuccess = value;
			}
		}

		/// <summary>
		/// Memory and MemoryExtended are nullable 64-bit values, so amounts beyond the int range
		/// fit without overflow.
		/// </summary>
		[Property("Memory")]
		public global::System.Nullable<long> Memory
		{
			get
			{
				return _Memory;
			}
			set
			{
				base.SetValue("Memory", value);
				_Memory = value;
			}
		}

		[Property("MemoryExtended")]
		public global::System.Nullable<long> MemoryExtended
		{
			get
			{
				return _MemoryExtended;
			}
			set
			{
				base.SetValue("MemoryExtended", value);
				_MemoryExtended = value;
			}
		}

		/// <summary>
		/// Name is stored exactly as given, with no trimming and no empty-string check.
		/// </summary>
		[Property("Name")]
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				base.SetValue("Name", value);
				_Name = value;
			}
		}

		[Property("OSFamily")]
		public string OSFamily
		{
			get
			{
				return _OSFamily;
			}
			set
			{
				base.SetValue("OSFamily", value);
				_OSFamily = value;
			}
		}

		[Property("OSProductId")]
		public global::System.Nullable<int> OSProductId
		{
			get
			{
				return _OSProductId;
			}
			set
			{
				base.SetValue("OSProductId", value);
				_OSProductId = value;
			}
		}

		[Property("OggInstanceId")]
		public global::System.Nullable<global::System.Guid> OggInstanceId
		{
			get
			{
				return _OggInstanceId;
			}
			set
			{
				base.SetValue("OggInstanceId", value);
				_OggInstanceId = value;
			}
		}

		[Property("OverwriteAPM")]
		public global::System.Nullable<bool> OverwriteAPM
		{
			get
			{
				return _OverwriteAPM;
			}
			set
			{
				base.SetValue("OverwriteAPM", value);
				_OverwriteAPM = value;
			}
		}

		[Property("OverwriteOM")]
		public global::System.Nullable<bool> OverwriteOM
		{
			get
			{
				return _OverwriteOM;
			}
			set
			{
				base.SetValue("OverwriteOM", value);
				_OverwriteOM = value;
			}
		}

		[Property("OverwriteServiceDesk")]
		public global::System.Nullable<bool> OverwriteServiceDesk
		{
			get
			{
				return _OverwriteServiceDesk;
			}
			set
			{
				base.SetValue("OverwriteServiceDesk", value);
				_OverwriteServiceDesk = value;
			}
		}

		[Property("OverwriteVIM")]
		public global::System.Nullable<bool> OverwriteVIM
		{
			get
			{
				return _OverwriteVIM;
			}
			set
			{
				base.SetValue("OverwriteVIM", value);
				_OverwriteVIM = value;
			}
		}

		[Property("PendingAgentPlugins")]
		public string PendingAgentPlugins
		{
			get
			{
				return _PendingAgentPlugins;
			}
			set
			{
				base.SetValue("PendingAgentPlugins", value);
				_PendingAgentPlugins = value;
			}
		}

		[Property("PendingAgentPluginsDetected")]
		public global::System.Nullable<global::System.DateTime> PendingAgentPluginsDetected
		{
			get
			{
				return _PendingAgentPluginsDetected;
			}
			set
			{
				base.SetValue("PendingAgentPluginsDetected", value);
				_PendingAgentPluginsDetected = value;
			}
		}

		[Property("PluginPollingInterval")]
		public global::System.Nullable<int> PluginPollingInterval
		{
			get
			{
				return _PluginPollingInterval;
			}
			set
			{
				base.SetValue("PluginPollingInterval", value);
				_PluginPollingInterval = value;
			}
		}

		[Property("PluginsVersion")]
		public string PluginsVersion
		{
			get
			{
				return _PluginsVersion;
			}
			set
			{
				base.SetValue("PluginsVersion", value);
				_PluginsVersion = value;
			}
		}

		[Property("PluginsVersionDiscovered")]
		public global::System.Nullable<global::System.DateTime> PluginsVersionDiscovered
		{
			get
			{
				return _PluginsVersionDiscovered;
			}
			set
			{
				base.SetValue("PluginsVersionDiscovered", value);
				_PluginsVersionDiscovered = value;
			}
		}

		[Property("PluginsVersionOverrideTime")]
		public global::System.Nullable<global::System.DateTime> PluginsVersionOverrideTime
		{
			get
			{
				return _PluginsVersionOverrideTime;
			}
			set
			{
				base.SetValue("PluginsVersionOverrideTime", value);
				_PluginsVersionOverrideTime = value;
			}
		}

		[Property("PrivLevel")]
		public string PrivLevel
		{
			get
			{
				return _PrivLevel;
			}
			set
			{
				base.SetValue("PrivLevel", value);
				_PrivLevel = value;
			}
		}

		/// <summary>
		/// Nullable int with no lower bound enforced, so a negative count reaches SetValue
		/// unchanged.
		/// </summary>
		[Property("ReconnectAttempts")]
		public global::System.Nullable<int> ReconnectAttempts
		{
			get
			{
				return _ReconnectAttempts;
			}
			set
			{
				base.SetValue("ReconnectAttempts", value);
				_ReconnectAttempts = value;
			}
		}

		[Property("RegistrationInProgressStartTime")]
		public global::System.Nullable<global::System.DateTime> RegistrationInProgressStartTime
		{
			get
			{
				return _RegistrationInProgressStartTime;
			}
			set
			{
				base.SetValue("RegistrationInProgressStartTime", value);
				_RegistrationInProgressStartTime = value;
			}
		}

		/// <summary>
		/// Despite the word Type in its name, this is a nullable bool with three states, not an
		/// enumeration.
		/// </summary>
		[Property("RegistrationInProgressType")]
		public global::System.Nullable<bool> RegistrationInProgressType
		{
			get
			{
				return _RegistrationInProgressType;
			}
			set
			{
				base.SetValue("RegistrationInProgressType", value);
				_RegistrationInProgressType = value;
			}
		}

		[Property("RegistrationStatus")]
		public string RegistrationStatus
		{
			get
			{
				return _RegistrationStatus;
			}
			set
			{
				base.SetValue("RegistrationStatus", value);
				_RegistrationStatus = value;
			}
		}

		[Property("TcpListenerNamedPipeEnabled")]
		public global::System.Nullable<bool> TcpListenerNamedPipeEnabled
		{
			get
			{
				return _TcpListenerNamedPipeEnabled;
			}
			set
			{
				base.SetValue("TcpListenerNamedPipeEnabled", value);
				_TcpListenerNamedPipeEnabled = value;
			}
		}

		[Property("TechnologyManifestVersion")]
		public string TechnologyManifestVersion
		{
			get
			{
				return _TechnologyManifestVersion;
			}
			set
			{
				base.SetValue("TechnologyManifestVersion", value);
				_TechnologyManifestVersion = value;
			}
		}

		[Property("UniqueId")]
		public global::System.Nullable<global::System.Guid> UniqueId
		{
			get
			{
				return _UniqueId;
			}
			set
			{
				base.SetValue("UniqueId", value);
				_UniqueId = value;
			}
		}

		[Property("UnmanageDuringSyncInProgress")]
		public global::System.Nullable<int> UnmanageDuringSyncInProgress
		{
			get
			{
				return _UnmanageDuringSyncInProgress;
			}
			set
			{
				base.SetValue("UnmanageDuringSyncInProgress", value);
				_UnmanageDuringSyncInProgress = value;
			}
		}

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

		[Property("Version")]
		public string Version
		{
			get
			{
				return _Version;
			}
			set
			{
				base.SetValue("Version", value);
				_Version = value;
			}
		}

		/// <summary>
		/// Auto-property. Unlike the scalar properties, it has no explicit backing field and never
		/// calls SetValue, so assigning it only changes this object's reference. It is separate
		/// from the _Node cache that GetNode fills.
		/// </summary>
		[Property("Node", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes Node { get; set; }

		/// <summary>
		/// Calls the named server verb on this entity type through SwisEntity.Invoke and returns
		/// its result typed as T. T appears only in the return type, so callers must name it
		/// explicitly. The parameters array is forwarded unchanged, so its count, order and types
		/// must match what the verb expects.
		/// </summary>
		public static T ReassignAgentForNodes<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.AgentManagement.Agent", "ReassignAgentForNodes", parameters);
		}

		/// <summary>
		/// Same verb with the result discarded. Invoke&lt;object&gt; is used only to reach the
		/// generic call.
		/// </summary>
		public static void ReassignAgentForNodes(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.AgentManagement.Agent", "ReassignAgentForNodes", parameters);
		}

		/// <summary>
		/// Sends entityToCreate under the literal entity name from the Entity attribute and returns
		/// whatever SwisEntity.Create gives back. Nothing here copies that result into
		/// entityToCreate.
		/// </summary>
		public static Agent Create(SwisContext db, Agent entityToCreate)
		{
			return SwisEntity.Create<Agent>(db, "Orion.AgentManagement.Agent", entityToCreate);
		}

		/// <summary>
		/// Instance form of Create that passes this object as the entity to create. The caller
		/// should use the returned Agent.
		/// </summary>
		public Agent Create(SwisContext db)
		{
			return SwisEntity.Create<Agent>(db, "Orion.AgentManagement.Agent", this);
		}

		/// <summary>
		/// Looks up by the supplied Uri string only. A null or empty value goes on to
		/// SwisEntity.Read unchecked, unlike GetNode, which throws.
		/// </summary>
		public static Agent Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Agent>(db, Uri);
		}

		/// <summary>
		/// Only this.Uri is passed, so Read cannot refresh this object in place; the returned Agent
		/// carries the result.
		/// </summary>
		public Agent Read(SwisContext db)
		{
			return SwisEntity.Read<Agent>(db, this.Uri);
		}

		/// <summary>
		/// propertySet is forwarded unchanged and defaults to null. SwisEntity.Update decides which
		/// properties are sent in either case.
		/// </summary>
		public static void Update(SwisContext db, Agent entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Deletes the given entity through SwisEntity, with no null or Uri check here.
		/// </summary>
		public static void Delete(SwisContext db, Agent entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Passes the whole array to SwisEntity in one call instead of deleting entities one by one
		/// in this class.
		/// </summary>
		public static void BulkDelete(SwisContext db, Agent[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	}
}

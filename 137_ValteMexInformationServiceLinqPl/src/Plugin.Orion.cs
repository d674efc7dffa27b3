#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// The static and instance Create methods below pass their own string literal instead of
	/// reading this attribute, so keep the two names in step when renaming the entity type.
	/// </summary>
	[EntityAttribute("Orion.AlertHistory")]
	public  class AlertHistory : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		
		public AlertHistory()
		{
			// The keys are exactly the eight scalar properties declared below, each qualified with
			// dbo.AlertHistory. The navigation members have no entry here.
			this.propertyMapping = new Dictionary<string, string>
			{
				{ "AccountID", "dbo.AlertHistory.AccountID" },
				{ "ActionID", "dbo.AlertHistory.ActionID" },
				{ "AlertActiveID", "dbo.AlertHistory.AlertActiveID" },
				{ "AlertHistoryID", "dbo.AlertHistory.AlertHistoryID" },
				{ "AlertObjectID", "dbo.AlertHistory.AlertObjectID" },
				{ "EventType", "dbo.AlertHistory.EventType" },
				{ "Message", "dbo.AlertHistory.Message" },
				{ "TimeStamp", "dbo.AlertHistory.TimeStamp" },
			};
		}
		private string _AccountID;
		[PropertyAttribute("AccountID")]
		public string AccountID
		{
			get { return _AccountID; }
			set
			{
				// SetValue receives the new value while the backing field still holds the old one,
				// so AccountID still reads the old value during that call. Every setter in this
				// file keeps this order.
				SetValue("AccountID", value);
				_AccountID = value;
			}
		}

		private int? _ActionID;
		[PropertyAttribute("ActionID")]
		public int? ActionID
		{
			get { return _ActionID; }
			set
			{
				SetValue("ActionID", value);
				_ActionID = value;
			}
		}

		private long? _AlertActiveID;
		[PropertyAttribute("AlertActiveID")]
		public long? AlertActiveID
		{
			get { return _AlertActiveID; }
			set
			{
				SetValue("AlertActiveID", value);
				_AlertActiveID = value;
			}
		}

		private int? _AlertHistoryID;
		/// <summary>
		/// Two properties in this class carry Key = true: this one and AlertObjectID.
		/// </summary>
		[PropertyAttribute("AlertHistoryID", Key = true)]
		public int? AlertHistoryID
		{
			get { return _AlertHistoryID; }
			set
			{
				SetValue("AlertHistoryID", value);
				_AlertHistoryID = value;
			}
		}

		private int? _AlertObjectID;
		[PropertyAttribute("AlertObjectID", Key = true)]
		public int? AlertObjectID
		{
			get { return _AlertObjectID; }
			set
			{
				SetValue("AlertObjectID", value);
				_AlertObjectID = value;
			}
		}

		private int? _EventType;
		[PropertyAttribute("EventType")]
		public int? EventType
		{
			get { return _EventType; }
			set
			{
				SetValue("EventType", value);
				_EventType = value;
			}
		}

		private string _Message;
		[PropertyAttribute("Message")]
		public string Message
		{
			get { return _Message; }
			set
			{
				SetValue("Message", value);
				_Message = value;
			}
		}

		/// <summary>
		/// The global:: prefix is needed because name lookup from inside the Orion namespace first
		/// reaches the sibling namespace OLM.System, the one holding the base Entity class. A bare
		/// System.DateTime would be looked up there instead of in the framework.
		/// </summary>
		private global::System.DateTime? _TimeStamp;
		[PropertyAttribute("TimeStamp")]
		public global::System.DateTime? TimeStamp
		{
			get { return _TimeStamp; }
			set
			{
				SetValue("TimeStamp", value);
				_TimeStamp = value;
			}
		}

		/// <summary>
		/// This is a plain auto-property with no SetValue call and no propertyMapping entry, so
		/// assigning it bypasses the path the scalar setters use.
		/// </summary>
		[PropertyAttribute("AlertObjects", NavigationProperty = true)]
		public AlertObjects AlertObjects { get; set; }

		/// <summary>
		/// This is the cache filled by GetAlertObjects. It stays null until that method runs, and
		/// each later call replaces it completely.
		/// </summary>
		private List<object> _AlertObjects = null;
		[PropertyAttribute("AssociatedAlertObjects", NavigationPropertyCollection = true)]
		public List<AlertObjects> AssociatedAlertObjects
		{
			get
			{
				// When CastCollection yields null, ?. skips ToList and the property returns null.
				// Otherwise ToList builds a new list on every read, so adding to or removing from
				// the result never changes the cache. Call GetAlertObjects first to fill it.
				return CastCollection<AlertObjects>(_AlertObjects)?.ToList();
			}
		}
		/// <summary>
		/// Loads every AlertObjects whose AlertHistory navigation has this entity's Uri. ToList
		/// runs the query at once, and the result is cached so AssociatedAlertObjects can serve it
		/// later without querying again.
		/// </summary>
		public List<AlertObjects> GetAlertObjects(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			// A null or empty Uri leaves nothing to match the navigation against, so the method
			// throws ArgumentNullException here, before any query is built on ctx.
			if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }
			var list = ctx.Entity<AlertObjects>().Where(p => p.AlertHistory.Uri == this.Uri).ToList();
			// The cache is overwritten before the return, so a second call replaces the first
			// result rather than merging with it.
			this._AlertObjects = CastCollection<object>(list);
			return list;
		}
        
		public static AlertHistory Create(SwisContext db, AlertHistory entityToCreate)
		{
			// Returns whatever SwisEntity.Create gives back, typed as AlertHistory. The entity
			// passed in is the one sent for creation.
			return SwisEntity.Create<AlertHistory>(db, "Orion.AlertHistory", entityToCreate);
		}
		public AlertHistory Create(SwisContext db)
		{
			// This is the same call with this as the entity, so the instance's current property
			// values are what get created.
			return SwisEntity.Create<AlertHistory>(db, "Orion.AlertHistory", this);
		}
		/// <summary>
		/// Reads by an explicit Uri. The instance overload below uses this.Uri as it stands, so Uri
		/// must be set on the instance before that overload is used.
		/// </summary>
		public static AlertHistory Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<AlertHistory>(db, Uri);
		}
		public AlertHistory Read(SwisContext db)
		{
			return SwisEntity.Read<AlertHistory>(db, this.Uri);
		}
		/// <summary>
		/// propertySet defaults to null and is passed through untouched. Whether null or a subset
		/// limits the update is up to SwisEntity.Update.
		/// </summary>
		public static void Update(SwisContext db, AlertHistory entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, AlertHistory entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		/// <summary>
		/// Hands the whole array to SwisEntity.BulkDelete in one call, instead of one Delete call
		/// per entity.
		/// </summary>
		public static void BulkDelete(SwisContext db, AlertHistory[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}


	/// <summary>
	/// This class follows the same pattern as AlertHistory but has no navigation members, so it has
	/// no Get or Associated methods and no cache fields.
	/// </summary>
	[EntityAttribute("Orion.AlertMigrationLog")]
	public  class AlertMigrationLog : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		
		public AlertMigrationLog()
		{
			// The keys are exactly the seven scalar properties below, each qualified with
			// dbo.AlertMigrationLog.
			this.propertyMapping = new Dictionary<string, string>
			{
				{ "AlertMigrationCode", "dbo.AlertMigrationLog.AlertMigrationCode" },
				{ "EnabledBeforeMigration", "dbo.AlertMigrationLog.EnabledBeforeMigration" },
				{ "Messages", "dbo.AlertMigrationLog.Messages" },
				{ "MigrationID", "dbo.AlertMigrationLog.MigrationID" },
				{ "NewAlertId", "dbo.AlertMigrationLog.NewAlertId" },
				{ "OldAlertDefinitionIdGuid", "dbo.AlertMigrationLog.OldAlertDefinitionIdGuid" },
				{ "OldAlertName", "dbo.AlertMigrationLog.OldAlertName" },
			};
		}
		private int? _AlertMigrationCode;
		[PropertyAttribute("AlertMigrationCode")]
		public int? AlertMigrationCode
		{
			get { return _AlertMigrationCode; }
			set
			{
				SetValue("AlertMigrationCode", value);
				_AlertMigrationCode = value;
			}
		}

		private bool? _EnabledBeforeMigration;
		[PropertyAttribute("EnabledBeforeMigration")]
		public bool? EnabledBeforeMigration
		{
			get { return _EnabledBeforeMigration; }
			set
			{
				SetValue("EnabledBeforeMigration", value);
				_EnabledBeforeMigration = value;
			}
		}

		private string _Messages;
		[PropertyAttribute("Messages")]
		public string Messages
		{
			get { return _Messages; }
			set
			{
				SetValue("Messages", value);
				_Messages = value;
			}
		}

		private global::System.Guid? _MigrationID;
		/// <summary>
		/// MigrationID and OldAlertDefinitionIdGuid are the two properties flagged Key in this
		/// class. Both are nullable Guids.
		/// </summary>
		[PropertyAttribute("MigrationID", Key = true)]
		public global::System.Guid? MigrationID
		{
			get { return _MigrationID; }
			set
			{
				SetValue("MigrationID", value);
				_MigrationID = value;
			}
		}

		private int? _NewAlertId;
		[PropertyAttribute("NewAlertId")]
		public int? NewAlertId
		{
			get { return _NewAlertId; }
			set
			{
				SetValue("NewAlertId", value);
				_NewAlertId = value;
			}
		}

		private global::System.Guid? _OldAlertDefinitionIdGuid;
		[PropertyAttribute("OldAlertDefinitionIdGuid", Key = true)]
		public global::System.Guid? OldAlertDefinitionIdGuid
		{
			get { return _OldAlertDefinitionIdGuid; }
			set
			{
				SetValue("OldAlertDefinitionIdGuid", value);
				_OldAlertDefinitionIdGuid = value;
			}
		}

		private string _OldAlertName;
		[PropertyAttribute("OldAlertName")]
		public string OldAlertName
		{
			get { return _OldAlertName; }
			set
			{
				SetValue("OldAlertName", value);
				_OldAlertName = value;
			}
		}

        
		public static AlertMigrationLog Create(SwisContext db, AlertMigrationLog entityToCreate)
		{
			// The literal Orion.AlertMigrationLog matches the EntityAttribute on this class, and
			// the instance overload below uses the same literal.
			return SwisEntity.Create<AlertMigrationLog>(db, "Orion.AlertMigrationLog", entityToCreate);
		}
		public AlertMigrationLog Create(SwisContext db)
		{
			return SwisEntity.Create<AlertMigrationLog>(db, "Orion.AlertMigrationLog", this);
		}
		public static AlertMigrationLog Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<AlertMigrationLog>(db, Uri);
		}
		public AlertMigrationLog Read(SwisContext db)
		{
			// Reads by the instance's own Uri, whatever its current value, null included.
			return SwisEntity.Read<AlertMigrationLog>(db, this.Uri);
		}
		public static void Update(SwisContext db, AlertMigrationLog entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, AlertMigrationLog entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, AlertMigrationLog[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}


	[EntityAttribute("Orion.AlertObjects")]
	public  class AlertObjects : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		
		public AlertObjects()
		{
			// The keys are exactly the eighteen scalar properties below. Unlike the other two
			// classes, the values are qualified with Orion.AlertObjects rather than a dbo table
			// prefix.
			this.propertyMapping = new Dictionary<string, string>
			{
				{ "AlertID", "Orion.AlertObjects.AlertID" },
				{ "AlertNote", "Orion.AlertObjects.AlertNote" },
				{ "AlertObjectID", "Orion.AlertObjects.AlertObjectID" },
				{ "Context", "Orion.AlertObjects.Context" },
				{ "EntityCaption", "Orion.AlertObjects.EntityCaption" },
				{ "EntityDetailsUrl", "Orion.AlertObjects.EntityDetailsUrl" },
				{ "EntityNetObjectId", "Orion.AlertObjects.EntityNetObjectId" },
				{ "EntityType", "Orion.AlertObjects.EntityType" },
				{ "EntityUri", "Orion.AlertObjects.EntityUri" },
				{ "IsActiveAlert", "Orion.AlertObjects.IsActiveAlert" },
				{ "LastTriggeredDateTime", "Orion.AlertObjects.LastTriggeredDateTime" },
				{ "RealEntityType", "Orion.AlertObjects.RealEntityType" },
				{ "RealEntityUri", "Orion.AlertObjects.RealEntityUri" },
				{ "RelatedNodeCaption", "Orion.AlertObjects.RelatedNodeCaption" },
				{ "RelatedNodeDetailsUrl", "Orion.AlertObjects.RelatedNodeDetailsUrl" },
				{ "RelatedNodeId", "Orion.AlertObjects.RelatedNodeId" },
				{ "RelatedNodeUri", "Orion.AlertObjects.RelatedNodeUri" },
				{ "TriggeredCount", "Orion.AlertObjects.TriggeredCount" },
			};
		}
		private int? _AlertID;
		/// <summary>
		/// Four properties in this class carry Key = true: AlertID, AlertObjectID, EntityType and
		/// EntityUri.
		/// </summary>
		[PropertyAttribute("AlertID", Key = true)]
		public int? AlertID
		{
			get { return _AlertID; }
			set
			{
				SetValue("AlertID", value);
				_AlertID = value;
			}
		}

		private string _AlertNote;
		[PropertyAttribute("AlertNote")]
		public string AlertNote
		{
			get { return _AlertNote; }
			set
			{
				SetValue("AlertNote", value);
				_AlertNote = value;
			}
		}

		private int? _AlertObjectID;
		[PropertyAttribute("AlertObjectID", Key = true)]
		public int? AlertObjectID
		{
			get { return _AlertObjectID; }
			set
			{
				SetValue("AlertObjectID", value);
				_AlertObjectID = value;
			}
		}

		private string _Context;
		[PropertyAttribute("Context")]
		public string Context
		{
			get { return _Context; }
			set
			{
				SetValue("Context", value);
				_Context = value;
			}
		}

		private string _EntityCaption;
		[PropertyAttribute("EntityCaption")]
		public string EntityCaption
		{
			get { return _EntityCaption; }
			set
			{
				SetValue("EntityCaption", value);
				_EntityCaption = value;
			}
		}

		private string _EntityDetailsUrl;
		[PropertyAttribute("EntityDetailsUrl")]
		public string EntityDetailsUrl
		{
			get { return _EntityDetailsUrl; }
			set
			{
				SetValue("EntityDetailsUrl", value);
				_EntityDetailsUrl = value;
			}
		}

		private string _EntityNetObjectId;
		[PropertyAttribute("EntityNetObjectId")]
		public string EntityNetObjectId
		{
			get { return _EntityNetObjectId; }
			set
			{
				SetValue("EntityNetObjectId", value);
				_EntityNetObjectId = value;
			}
		}

		private string _EntityType;
		[PropertyAttribute("EntityType", Key = true)]
		public string EntityType
		{
			get { return _EntityType; }
			set
			{
				SetValue("EntityType", value);
				_EntityType = value;
			}
		}

		private string _EntityUri;
		[PropertyAttribute("EntityUri", Key = true)]
		public string EntityUri
		{
			get { return _EntityUri; }
			set
			{
				SetValue("EntityUri", value);
				_EntityUri = value;
			}
		}

		private bool? _IsActiveAlert;
		[PropertyAttribute("IsActiveAlert")]
		public bool? IsActiveAlert
		{
			get { return _IsActiveAlert; }
			set
			{
				SetValue("IsActiveAlert", value);
				_IsActiveAlert = value;
			}
		}

		private global::System.DateTime? _LastTriggeredDateTime;
		[PropertyAttribute("LastTriggeredDateTime")]
		public global::System.DateTime? LastTriggeredDateTime
		{
			get { return _LastTriggeredDateTime; }
			set
			{
				SetValue("LastTriggeredDateTime", value);
				_LastTriggeredDateTime = value;
			}
		}

		private string _RealEntityType;
		[PropertyAttribute("RealEntityType")]
		public string RealEntityType
		{
			get { return _RealEntityType; }
			set
			{
				SetValue("RealEntityType", value);
				_RealEntityType = value;
			}
		}

		private string _RealEntityUri;
		[PropertyAttribute("RealEntityUri")]
		public string RealEntityUri
		{
			get { return _RealEntityUri; }
			set
			{
				SetValue("RealEntityUri", value);
				_RealEntityUri = value;
			}
		}

		private string _RelatedNodeCaption;
		[PropertyAttribute("RelatedNodeCaption")]
		public string RelatedNodeCaption
		{
			get { return _RelatedNodeCaption; }
			set
			{
				SetValue("RelatedNodeCaption", value);
				_RelatedNodeCaption = value;
			}
		}

		private string _RelatedNodeDetailsUrl;
		[PropertyAttribute("RelatedNodeDetailsUrl")]
		public string RelatedNodeDetailsUrl
		{
			get { return _RelatedNodeDetailsUrl; }
			set
			{
				SetValue("RelatedNodeDetailsUrl", value);
				_RelatedNodeDetailsUrl = value;
			}
		}

		private int? _RelatedNodeId;
		[PropertyAttribute("RelatedNodeId")]
		public int? RelatedNodeId
		{
			get { return _RelatedNodeId; }
			set
			{
				SetValue("RelatedNodeId", value);
				_RelatedNodeId = value;
			}
		}

		private string _RelatedNodeUri;
		[PropertyAttribute("RelatedNodeUri")]
		public string RelatedNodeUri
		{
			get { return _RelatedNodeUri; }
			set
			{
				SetValue("RelatedNodeUri", value);
				_RelatedNodeUri = value;
			}
		}

		private int? _TriggeredCount;
		[PropertyAttribute("TriggeredCount")]
		public int? TriggeredCount
		{
			get { return _TriggeredCount; }
			set
			{
				SetValue("TriggeredCount", value);
				_TriggeredCount = value;
			}
		}

		/// <summary>
		/// Each of the four related types here (AlertsActive, AlertConfigurations, AlertHistory and
		/// Nodes) uses the same trio of members. There is a single reference auto-property, a
		/// private List&lt;object&gt; cache, and a Get method that queries by Uri and fills that
		/// cache.
		/// </summary>
		[PropertyAttribute("AlertActive", NavigationProperty = true)]
		public AlertsActive AlertActive { get; set; }

		/// <summary>
		/// This cache is written only by GetAlertActive and read only by AssociatedAlertActive.
		/// </summary>
		private List<object> _AlertActive = null;
		[PropertyAttribute("AssociatedAlertActive", NavigationPropertyCollection = true)]
		public List<AlertsActive> AssociatedAlertActive
		{
			get
			{
				// The result is a fresh copy on each read whenever CastCollection returns a
				// sequence. Edits to it do not reach _AlertActive.
				return CastCollection<AlertsActive>(_AlertActive)?.ToList();
			}
		}
		public List<AlertsActive> GetAlertActive(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }
			// Matches each AlertsActive through its AlertObjects navigation against this object's
			// Uri. The query runs at once because of ToList.
			var list = ctx.Entity<AlertsActive>().Where(p => p.AlertObjects.Uri == this.Uri).ToList();
			this._AlertActive = CastCollection<object>(list);
			return list;
		}

		[PropertyAttribute("AlertConfigurations", NavigationProperty = true)]
		public AlertConfigurations AlertConfigurations { get; set; }

		/// <summary>
		/// This cache is null until GetAlertConfigurations runs, and each later call replaces it.
		/// </summary>
		private List<object> _AlertConfigurations = null;
		[PropertyAttribute("AssociatedAlertConfigurations", NavigationPropertyCollection = true)]
		public List<AlertConfigurations> AssociatedAlertConfigurations
		{
			get
			{
				return CastCollection<AlertConfigurations>(_AlertConfigurations)?.ToList();
			}
		}
		public List<AlertConfigurations> GetAlertConfigurations(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }
			// The filter uses the navigation named AlertObject, in the singular, on
			// AlertConfigurations, while the other three queries use AlertObjects. A rename on
			// either side has to update this lambda.
			var list = ctx.Entity<AlertConfigurations>().Where(p => p.AlertObject.Uri == this.Uri).ToList();
			this._AlertConfigurations = CastCollection<object>(list);
			return list;
		}

		[PropertyAttribute("AlertHistory", NavigationProperty = true)]
		public AlertHistory AlertHistory { get; set; }

		/// <summary>
		/// This cache is filled by GetAlertHistory and read back by AssociatedAlertHistory.
		/// </summary>
		private List<object> _AlertHistory = null;
		[PropertyAttribute("AssociatedAlertHistory", NavigationPropertyCollection = true)]
		public List<AlertHistory> AssociatedAlertHistory
		{
			get
			{
				return CastCollection<AlertHistory>(_AlertHistory)?.ToList();
			}
		}
		public List<AlertHistory> GetAlertHistory(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }
			// AlertHistory.AlertObjects is the navigation that this query filters on.
			// AlertHistory.GetAlertObjects filters from the other side through
			// AlertObjects.AlertHistory, so each class can load the other by Uri.
			var list = ctx.Entity<AlertHistory>().Where(p => p.AlertObjects.Uri == this.Uri).ToList();
			this._AlertHistory = CastCollection<object>(list);
			return list;
		}

		[PropertyAttribute("Node", NavigationProperty = true)]
		public Nodes Node { get; set; }

		/// <summary>
		/// This cache holds the Nodes last loaded by GetNode. Because its name differs from the
		/// AssociatedNode property, search for both when editing.
		/// </summary>
		private List<object> _Node = null;
		[PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)]
		public List<Nodes> AssociatedNode
		{
			get
			{
				return CastCollection<Nodes>(_Node)?.ToList();
			}
		}
		public List<Nodes> GetNode(SwisContext ctx)
		{
			if (ctx == null) { throw new ArgumentNullException("ctx"); }
			if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }
			// Nodes are matched through their AlertObjects navigation. The list is cached in _Node
			// before being returned, so AssociatedNode sees exactly this result until the next
			// call.
			var list = ctx.Entity<Nodes>().Where(p => p.AlertObjects.Uri == this.Uri).ToList();
			this._Node = CastCollection<object>(list);
			return list;
		}
        
		public static AlertObjects Create(SwisContext db, AlertObjects entityToCreate)
		{
			// Create, Read, Update and Delete forward to SwisEntity. Both Create overloads pass
			// the literal Orion.AlertObjects, which matches the class attribute.
			return SwisEntity.Create<AlertObjects>(db, "Orion.AlertObjects", entityToCreate);
		}
		public AlertObjects Create(SwisContext db)
		{
			return SwisEntity.Create<AlertObjects>(db, "Orion.AlertObjects", this);
		}
		public static AlertObjects Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<AlertObjects>(db, Uri);
		}
		public AlertObjects Read(SwisContext db)
		{
			return SwisEntity.Read<AlertObjects>(db, this.Uri);
		}
		public static void Update(SwisContext db, AlertObjects entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// Sends this instance with an optional property subset. The static overload above does
			// the same for an entity passed in.
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, AlertObjects entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, AlertObjects[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		public void Delete(SwisContext db)
		{
			// Unlike the instance Read, which passes only this.Uri, this passes the whole object
			// to SwisEntity.Delete.
			SwisEntity.Delete(db, this);
		}
	}
}
#pragma warning restore 1591

/*
 * Defines SWIS entity classes for discovery data: ignored interfaces, nodes and volumes, log
 * items, log nodes and logs. Each class names its SWIS entity in EntityAttribute and fills
 * propertyMapping in its constructor, mapping each property name to a dbo table column. Every
 * scalar property setter calls base.SetValue before storing its backing field. Create, Read,
 * Update, Delete and BulkDelete come in static and instance forms; all of them forward to
 * SwisEntity, and the instance forms pass this or this.Uri. Related entities are fetched by GetX
 * methods that query the SwisContext by this.Uri and cache the results, and the matching
 * AssociatedX property then exposes that cache.
 */
using Nodes = ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;
using ValteMex.InformationService.Linq.Plugins.Core.Orion;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion {
    /// <summary>
    /// EntityAttribute binds this class to the SWIS entity Orion.DiscoveryIgnoredInterfaces. The
    /// same string is passed again to SwisEntity.Create below, so renaming the entity means
    /// changing both places.
    /// </summary>
    [EntityAttribute("Orion.DiscoveryIgnoredInterfaces")]
    public class DiscoveryIgnoredInterfaces: Entity, ISwisEntity {
    	
    	/// <summary>
    	/// Backing fields hold the last value assigned through the setters. The nullable types let
    	/// an unset column stay null instead of taking a default such as 0.
    	/// </summary>
    	private String _Caption;
    	private DateTime? _DateAdded;
    	private String _Description;
    	private Int32? _ID;
    	private String _IfxName;
    	private Int32? _IgnoredNodeID;
    	private String _PhysicalAddress;
    	private Int32? _Type;
    	
    	/// <summary>
    	/// Each key is a C# property name and each value is the dbo column it maps to. Keys must
    	/// match the PropertyAttribute names exactly, including case, because a Dictionary of
    	/// String uses the default ordinal comparer.
    	/// </summary>
    	public DiscoveryIgnoredInterfaces(){
    	    this.propertyMapping = new Dictionary<String, String> {
                { "Caption", "dbo.DiscoveryIgnoredInterfaces.Caption" },
                { "DateAdded", "dbo.DiscoveryIgnoredInterfaces.DateAdded" },
                { "Description", "dbo.DiscoveryIgnoredInterfaces.Description" },
                { "ID", "dbo.DiscoveryIgnoredInterfaces.ID" },
                { "IfxName", "dbo.DiscoveryIgnoredInterfaces.IfxName" },
                { "IgnoredNodeID", "dbo.DiscoveryIgnoredInterfaces.IgnoredNodeID" },
                { "PhysicalAddress", "dbo.DiscoveryIgnoredInterfaces.PhysicalAddress" },
                { "Type", "dbo.DiscoveryIgnoredInterfaces.Type" }};
    	}
    	
    	/// <summary>
    	/// Every scalar setter follows this pattern: SetValue on the base Entity runs first with
    	/// the property name, then the field is stored. If SetValue throws, the field keeps its old
    	/// value.
    	/// </summary>
    	[PropertyAttribute("Caption", Key=false)]
    	public String Caption{
            get { return _Caption; }
            set {
                base.SetValue("Caption", value);
                _Caption = value;
            }
        }
        
    	[PropertyAttribute("DateAdded", Key=false)]
    	public DateTime? DateAdded{
            get { return _DateAdded; }
            set {
                base.SetValue("DateAdded", value);
                _DateAdded = value;
            }
        }
        
    	[PropertyAttribute("Description", Key=false)]
    	public String Description{
            get { return _Description; }
            set {
                base.SetValue("Description", value);
                _Description = value;
            }
        }
        
    	/// <summary>
    	/// ID is the only property in this class marked Key=true, which flags it as the entity's
    	/// key.
    	/// </summary>
    	[PropertyAttribute("ID", Key=true)]
    	public Int32? ID{
            get { return _ID; }
            set {
                base.SetValue("ID", value);
                _ID = value;
            }
        }
        
    	[PropertyAttribute("IfxName", Key=false)]
    	public String IfxName{
            get { return _IfxName; }
            set {
                base.SetValue("IfxName", value);
                _IfxName = value;
            }
        }
        
    	[PropertyAttribute("IgnoredNodeID", Key=false)]
    	public Int32? IgnoredNodeID{
            get { return _IgnoredNodeID; }
            set {
                base.SetValue("IgnoredNodeID", value);
                _IgnoredNodeID = value;
            }
        }
        
    	[PropertyAttribute("PhysicalAddress", Key=false)]
    	public String PhysicalAddress{
            get { return _PhysicalAddress; }
            set {
                base.SetValue("PhysicalAddress", value);
                _PhysicalAddress = value;
            }
        }
        
    	[PropertyAttribute("Type", Key=false)]
    	public Int32? Type{
            get { return _Type; }
            set {
                base.SetValue("Type", value);
                _Type = value;
            }
        }
        
    	
    	/// <summary>
    	/// Static Create takes an entity built elsewhere and hands it, with the SWIS entity name,
    	/// to SwisEntity.Create. It returns whatever that call returns, not the argument itself.
    	/// </summary>
    	public static DiscoveryIgnoredInterfaces Create (SwisContext db, DiscoveryIgnoredInterfaces entityToCreate) {
			return SwisEntity.Create<DiscoveryIgnoredInterfaces>(db, "Orion.DiscoveryIgnoredInterfaces", entityToCreate);
		}
		
		/// <summary>
		/// Instance form of Create passes this, so a caller can set properties on a new object and
		/// then call Create on it directly.
		/// </summary>
		public DiscoveryIgnoredInterfaces Create (SwisContext db) {
			return SwisEntity.Create<DiscoveryIgnoredInterfaces>(db, "Orion.DiscoveryIgnoredInterfaces", this);
		}
    
		/// <summary>
		/// Read looks an entity up by its SWIS Uri. The parameter named Uri hides the inherited Uri
		/// property inside this method.
		/// </summary>
		public static DiscoveryIgnoredInterfaces Read (SwisContext db, String Uri){
			return SwisEntity.Read<DiscoveryIgnoredInterfaces>(db, Uri);
		}
		
		/// <summary>
		/// Instance Read uses this.Uri, so that property must be set before the call.
		/// </summary>
		public DiscoveryIgnoredInterfaces Read (SwisContext db){
			return SwisEntity.Read<DiscoveryIgnoredInterfaces>(db, this.Uri);
		}
		
		/// <summary>
		/// propertySet defaults to null and is passed through untouched, so SwisEntity.Update
		/// decides what null means for which properties get written.
		/// </summary>
		public static void Update (SwisContext db, DiscoveryIgnoredInterfaces entityToUpdate, String[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update (SwisContext db, String[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Delete, BulkDelete and instance Delete forward straight to SwisEntity. BulkDelete takes
		/// an array so several entities go in one call.
		/// </summary>
		public static void Delete (SwisContext db, DiscoveryIgnoredInterfaces entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		
		public static void BulkDelete (SwisContext db, DiscoveryIgnoredInterfaces[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete (SwisContext db) {
			SwisEntity.Delete(db, this);
		}
    }

    /// <summary>
    /// Same shape as DiscoveryIgnoredInterfaces but bound to Orion.DiscoveryIgnoredNodes, with
    /// EngineID, IPAddress and IsIgnored columns in place of interface details.
    /// </summary>
    [EntityAttribute("Orion.DiscoveryIgnoredNodes")]
    public class DiscoveryIgnoredNodes: Entity, ISwisEntity {
    	
    	private String _Caption;
    	private DateTime? _DateAdded;
    	private Int32? _EngineID;
    	private Int32? _ID;
    	private String _IPAddress;
    	/// <summary>
    	/// IsIgnored is Boolean?, so it can hold true, false or no value at all.
    	/// </summary>
    	private Boolean? _IsIgnored;
    	
    	/// <summary>
    	/// Mapping keys mirror the six PropertyAttribute names below, so keep both in step when
    	/// adding a column.
    	/// </summary>
    	public DiscoveryIgnoredNodes(){
    	    this.propertyMapping = new Dictionary<String, String> {
                { "Caption", "dbo.DiscoveryIgnoredNodes.Caption" },
                { "DateAdded", "dbo.DiscoveryIgnoredNodes.DateAdded" },
                { "EngineID", "dbo.DiscoveryIgnoredNodes.EngineID" },
                { "ID", "dbo.DiscoveryIgnoredNodes.ID" },
                { "IPAddress", "dbo.DiscoveryIgnoredNodes.IPAddress" },
                { "IsIgnored", "dbo.DiscoveryIgnoredNodes.IsIgnored" }};
    	}
    	
    	[PropertyAttribute("Caption", Key=false)]
    	public String Caption{
            get { return _Caption; }
            set {
                base.SetValue("Caption", value);
                _Caption = value;
            }
        }
        
    	[PropertyAttribute("DateAdded", Key=false)]
    	public DateTime? DateAdded{
            get { return _DateAdded; }
            set {
                base.SetValue("DateAdded", value);
                _DateAdded = value;
            }
        }
        
    	[PropertyAttribute("EngineID", Key=false)]
    	public Int32? EngineID{
            get { return _EngineID; }
            set {
                base.SetValue("EngineID", value);
                _EngineID = value;
            }
        }
        
    	/// <summary>
    	/// ID carries Key=true here, as in the other ignored-item classes.
    	/// </summary>
    	[PropertyAttribute("ID", Key=true)]
    	public Int32? ID{
            get { return _ID; }
            set {
                base.SetValue("ID", value);
                _ID = value;
            }
        }
        
    	[PropertyAttribute("IPAddress", Key=false)]
    	public String IPAddress{
            get { return _IPAddress; }
            set {
                base.SetValue("IPAddress", value);
                _IPAddress = value;
            }
        }
        
    	[PropertyAttribute("IsIgnored", Key=false)]
    	public Boolean? IsIgnored{
            get { return _IsIgnored; }
            set {
                base.SetValue("IsIgnored", value);
                _IsIgnored = value;
            }
        }
        
    	
    	/// <summary>
    	/// This entity name string must equal the one in EntityAttribute above, since Create
    	/// receives it separately.
    	/// </summary>
    	public static DiscoveryIgnoredNodes Create (SwisContext db, DiscoveryIgnoredNodes entityToCreate) {
			return SwisEntity.Create<DiscoveryIgnoredNodes>(db, "Orion.DiscoveryIgnoredNodes", entityToCreate);
		}
		
		public DiscoveryIgnoredNodes Create (SwisContext db) {
			return SwisEntity.Create<DiscoveryIgnoredNodes>(db, "Orion.DiscoveryIgnoredNodes", this);
		}
    
		/// <summary>
		/// Static and instance Read differ only in where the Uri comes from: the argument or
		/// this.Uri.
		/// </summary>
		public static DiscoveryIgnoredNodes Read (SwisContext db, String Uri){
			return SwisEntity.Read<DiscoveryIgnoredNodes>(db, Uri);
		}
		
		public DiscoveryIgnoredNodes Read (SwisContext db){
			return SwisEntity.Read<DiscoveryIgnoredNodes>(db, this.Uri);
		}
		
		/// <summary>
		/// Update, Delete and BulkDelete are thin forwards with no checks of their own, so any null
		/// handling is left to SwisEntity.
		/// </summary>
		public static void Update (SwisContext db, DiscoveryIgnoredNodes entityToUpdate, String[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update (SwisContext db, String[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete (SwisContext db, DiscoveryIgnoredNodes entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		
		public static void BulkDelete (SwisContext db, DiscoveryIgnoredNodes[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete (SwisContext db) {
			SwisEntity.Delete(db, this);
		}
    }

    /// <summary>
    /// Ignored volumes: five columns, tied to a node through IgnoredNodeID, with ID as the key.
    /// </summary>
    [EntityAttribute("Orion.DiscoveryIgnoredVolumes")]
    public class DiscoveryIgnoredVolumes: Entity, ISwisEntity {
    	
    	private DateTime? _DateAdded;
    	private String _Description;
    	private Int32? _ID;
    	private Int32? _IgnoredNodeID;
    	private Int32? _Type;
    	
    	/// <summary>
    	/// The constructor mapping covers exactly the five properties below.
    	/// </summary>
    	public DiscoveryIgnoredVolumes(){
    	    this.propertyMapping = new Dictionary<String, String> {
                { "DateAdded", "dbo.DiscoveryIgnoredVolumes.DateAdded" },
                { "Description", "dbo.DiscoveryIgnoredVolumes.Description" },
                { "ID", "dbo.DiscoveryIgnoredVolumes.ID" },
                { "IgnoredNodeID", "dbo.DiscoveryIgnoredVolumes.IgnoredNodeID" },
                { "Type", "dbo.DiscoveryIgnoredVolumes.Type" }};
    	}
    	
    	[PropertyAttribute("DateAdded", Key=false)]
    	public DateTime? DateAdded{
            get { return _DateAdded; }
            set {
                base.SetValue("DateAdded", value);
                _DateAdded = value;
            }
        }
        
    	[PropertyAttribute("Description", Key=false)]
    	public String Description{
            get { return _Description; }
            set {
                base.SetValue("Description", value);
                _Description = value;
            }
        }
        
    	[PropertyAttribute("ID", Key=true)]
    	public Int32? ID{
            get { return _ID; }
            set {
                base.SetValue("ID", value);
                _ID = value;
            }
        }
        
    	/// <summary>
    	/// IgnoredNodeID is a plain nullable integer. No navigation member links it to
    	/// DiscoveryIgnoredNodes in this class, so joining to the ignored node is left to the
    	/// caller's query.
    	/// </summary>
    	[PropertyAttribute("IgnoredNodeID", Key=false)]
    	public Int32? IgnoredNodeID{
            get { return _IgnoredNodeID; }
            set {
                base.SetValue("IgnoredNodeID", value);
                _IgnoredNodeID = value;
            }
        }
        
    	[PropertyAttribute("Type", Key=false)]
    	public Int32? Type{
            get { return _Type; }
            set {
                base.SetValue("Type", value);
                _Type = value;
            }
        }
        
    	
    	/// <summary>
    	/// Same forwarding as the other classes, with Orion.DiscoveryIgnoredVolumes as the entity
    	/// name.
    	/// </summary>
    	public static DiscoveryIgnoredVolumes Create (SwisContext db, DiscoveryIgnoredVolumes entityToCreate) {
			return SwisEntity.Create<DiscoveryIgnoredVolumes>(db, "Orion.DiscoveryIgnoredVolumes", entityToCreate);
		}
		
		public DiscoveryIgnoredVolumes Create (SwisContext db) {
			return SwisEntity.Create<DiscoveryIgnoredVolumes>(db, "Orion.DiscoveryIgnoredVolumes", this);
		}
    
		public static DiscoveryIgnoredVolumes Read (SwisContext db, String Uri){
			return SwisEntity.Read<DiscoveryIgnoredVolumes>(db, Uri);
		}
		
		public DiscoveryIgnoredVolumes Read (SwisContext db){
			return SwisEntity.Read<DiscoveryIgnoredVolumes>(db, this.Uri);
		}
		
		public static void Update (SwisContext db, DiscoveryIgnoredVolumes entityToUpdate, String[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update (SwisContext db, String[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete (SwisContext db, DiscoveryIgnoredVolumes entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		
		public static void BulkDelete (SwisContext db, DiscoveryIgnoredVolumes[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete (SwisContext db) {
			SwisEntity.Delete(db, this);
		}
    }

    /// <summary>
    /// Log item rows that have four scalar columns and link to DiscoveryLogs through the Log
    /// navigation members.
    /// </summary>
    [EntityAttribute("Orion.DiscoveryLogItems")]
    public class DiscoveryLogItems: Entity, ISwisEntity {
    	
    	/// <summary>
    	/// BatchID is a non-nullable Guid, so it always holds a value even if it was never
    	/// assigned. DiscoveryLogs stores its BatchID as Guid? instead.
    	/// </summary>
    	private Guid _BatchID;
    	private String _DisplayName;
    	private String _EntityType;
    	private String _NetObjectID;
    	/// <summary>
    	/// _Log caches the last GetLog result as a list of object. It stays null until GetLog runs,
    	/// and nothing else in this class assigns it.
    	/// </summary>
    	private List<Object> _Log;
    	
    	/// <summary>
    	/// Only the four scalar columns are mapped; the navigation members Log and AssociatedLog
    	/// have no column entry.
    	/// </summary>
    	public DiscoveryLogItems(){
    	    this.propertyMapping = new Dictionary<String, String> {
                { "BatchID", "dbo.DiscoveryLogItems.BatchID" },
                { "DisplayName", "dbo.DiscoveryLogItems.DisplayName" },
                { "EntityType", "dbo.DiscoveryLogItems.EntityType" },
                { "NetObjectID", "dbo.DiscoveryLogItems.NetObjectID" }};
    	}
    	
    	[PropertyAttribute("BatchID", Key=false)]
    	public Guid BatchID{
            get { return _BatchID; }
            set {
                base.SetValue("BatchID", value);
                _BatchID = value;
            }
        }
        
    	[PropertyAttribute("DisplayName", Key=false)]
    	public String DisplayName{
            get { return _DisplayName; }
            set {
                base.SetValue("DisplayName", value);
                _DisplayName = value;
            }
        }
        
    	[PropertyAttribute("EntityType", Key=false)]
    	public String EntityType{
            get { return _EntityType; }
            set {
                base.SetValue("EntityType", value);
                _EntityType = value;
            }
        }
        
    	[PropertyAttribute("NetObjectID", Key=false)]
    	public String NetObjectID{
            get { return _NetObjectID; }
            set {
                base.SetValue("NetObjectID", value);
                _NetObjectID = value;
            }
        }
        
    	/// <summary>
    	/// Log is a plain auto-property: setting it neither calls SetValue nor touches _Log, so Log
    	/// and AssociatedLog can hold unrelated values.
    	/// </summary>
    	[PropertyAttribute("Log", NavigationProperty=true)]
		public DiscoveryLogs Log { get;	set; }
		
    	/// <summary>
    	/// AssociatedLog reads only the _Log cache and casts its items to DiscoveryLogs. It returns
    	/// them as a fresh list via ToList, or null when the cast gives null, so GetLog must run
    	/// first for it to show data.
    	/// </summary>
    	[PropertyAttribute("AssociatedLog", NavigationPropertyCollection=true)]
		public List<DiscoveryLogs> AssociatedLog {
			get { 
			    var casted = this.CastCollection<DiscoveryLogs>(this._Log);
                if (casted != null){
                    return casted.ToList();
                }
                
                return null;
			}
		}
    	
    	/// <summary>
    	/// GetLog requires a context and a set this.Uri. An empty Uri also raises
    	/// ArgumentNullException, not ArgumentException.
    	/// </summary>
    	public List<DiscoveryLogs> GetLog(SwisContext ctx){
			if (ctx == null){
				throw new ArgumentNullException("ctx");
			}
			
			if (string.IsNullOrEmpty(this.Uri)){
				throw new ArgumentNullException("Uri");
			}
			
			// The query keeps the DiscoveryLogs whose Items navigation has this item's Uri. For
			// example, with Uri U, a log whose Items.Uri is U is returned and one with another Uri
			// is not. ToList runs the query at once, so the result is a snapshot taken at this
			// call.
			var results = ctx.Entity<DiscoveryLogs>().Where(p => p.Items.Uri == this.Uri).ToList();
			// The cache gets CastCollection's object-typed output for later use by AssociatedLog,
			// while the caller receives the typed results list. Each call replaces the previous
			// cache.
			this._Log = CastCollection<object>(results);
			return results;
		}
		
    	
    	/// <summary>
    	/// Forwarding as in the other classes, under Orion.DiscoveryLogItems.
    	/// </summary>
    	public static DiscoveryLogItems Create (SwisContext db, DiscoveryLogItems entityToCreate) {
			return SwisEntity.Create<DiscoveryLogItems>(db, "Orion.DiscoveryLogItems", entityToCreate);
		}
		
		public DiscoveryLogItems Create (SwisContext db) {
			return SwisEntity.Create<DiscoveryLogItems>(db, "Orion.DiscoveryLogItems", this);
		}
    
		public static DiscoveryLogItems Read (SwisContext db, String Uri){
			return SwisEntity.Read<DiscoveryLogItems>(db, Uri);
		}
		
		public DiscoveryLogItems Read (SwisContext db){
			return SwisEntity.Read<DiscoveryLogItems>(db, this.Uri);
		}
		
		public static void Update (SwisContext db, DiscoveryLogItems entityToUpdate, String[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update (SwisContext db, String[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete (SwisContext db, DiscoveryLogItems entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		
		public static void BulkDelete (SwisContext db, DiscoveryLogItems[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete (SwisContext db) {
			SwisEntity.Delete(db, this);
		}
    }

    /// <summary>
    /// Node log entries: profile name, creation time, import flag and NodeID, plus navigation to
    /// the Nodes type brought in by the alias at the top of the file.
    /// </summary>
    [EntityAttribute("Orion.DiscoveryLogNodes")]
    public class DiscoveryLogNodes: Entity, ISwisEntity {
    	
    	private Boolean? _AutoImported;
    	private String _DiscoveryProfileName;
    	private DateTime? _NodeCreatedAt;
    	private Int32? _NodeID;
    	/// <summary>
    	/// _Node caches the last GetNode result and is only assigned inside GetNode, so it is null
    	/// before the first call.
    	/// </summary>
    	private List<Object> _Node;
    	
    	/// <summary>
    	/// Four scalar columns are mapped; Node and AssociatedNode have no column entry.
    	/// </summary>
    	public DiscoveryLogNodes(){
    	    this.propertyMapping = new Dictionary<String, String> {
                { "AutoImported", "dbo.DiscoveryLogNodes.AutoImported" },
                { "DiscoveryProfileName", "dbo.DiscoveryLogNodes.DiscoveryProfileName" },
                { "NodeCreatedAt", "dbo.DiscoveryLogNodes.NodeCreatedAt" },
                { "NodeID", "dbo.DiscoveryLogNodes.NodeID" }};
    	}
    	
    	[PropertyAttribute("AutoImported", Key=false)]
    	public Boolean? AutoImported{
            get { return _AutoImported; }
            set {
                base.SetValue("AutoImported", value);
                _AutoImported = value;
            }
        }
        
    	[PropertyAttribute("DiscoveryProfileName", Key=false)]
    	public String DiscoveryProfileName{
            get { return _DiscoveryProfileName; }
            set {
                base.SetValue("DiscoveryProfileName", value);
                _DiscoveryProfileName = value;
            }
        }
        
    	[PropertyAttribute("NodeCreatedAt", Key=false)]
    	public DateTime? NodeCreatedAt{
            get { return _NodeCreatedAt; }
            set {
                base.SetValue("NodeCreatedAt", value);
                _NodeCreatedAt = value;
            }
        }
        
    	[PropertyAttribute("NodeID", Key=false)]
    	public Int32? NodeID{
            get { return _NodeID; }
            set {
                base.SetValue("NodeID", value);
                _NodeID = value;
            }
        }
        
    	/// <summary>
    	/// Node uses the aliased Nodes type. Like Log in DiscoveryLogItems, it is an auto-property
    	/// that bypasses SetValue and the _Node cache.
    	/// </summary>
    	[PropertyAttribute("Node", NavigationProperty=true)]
		public Nodes Node { get;	set; }
		
    	/// <summary>
    	/// AssociatedNode returns the _Node cache as a new list of Nodes, or null when the cast
    	/// gives null. It does not query the context.
    	/// </summary>
    	[PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
		public List<Nodes> AssociatedNode {
			get { 
			    var casted = this.CastCollection<Nodes>(this._Node);
                if (casted != null){
                    return casted.ToList();
                }
                
                return null;
			}
		}
    	
    	/// <summary>
    	/// Same guards as GetLog: a null context, or a null or empty Uri, throws before any query
    	/// runs.
    	/// </summary>
    	public List<Nodes> GetNode(SwisContext ctx){
			if (ctx == null){
				throw new ArgumentNullException("ctx");
			}
			
			if (string.IsNullOrEmpty(this.Uri)){
				throw new ArgumentNullException("Uri");
			}
			
			// Selects the Nodes whose DiscoveryLog navigation has this object's Uri and runs the
			// query with ToList. The result is cached, and calling again replaces the cache with a
			// fresh result.
			var results = ctx.Entity<Nodes>().Where(p => p.DiscoveryLog.Uri == this.Uri).ToList();
			this._Node = CastCollection<object>(results);
			return results;
		}
		
    	
    	/// <summary>
    	/// Forwarding under Orion.DiscoveryLogNodes, like every other class in this file.
    	/// </summary>
    	public static DiscoveryLogNodes Create (SwisContext db, DiscoveryLogNodes entityToCreate) {
			return SwisEntity.Create<DiscoveryLogNodes>(db, "Orion.DiscoveryLogNodes", entityToCreate);
		}
		
		public DiscoveryLogNodes Create (SwisContext db) {
			return SwisEntity.Create<DiscoveryLogNodes>(db, "Orion.DiscoveryLogNodes", this);
		}
    
		public static DiscoveryLogNodes Read (SwisContext db, String Uri){
			return SwisEntity.Read<DiscoveryLogNodes>(db, Uri);
		}
		
		public DiscoveryLogNodes Read (SwisContext db){
			return SwisEntity.Read<DiscoveryLogNodes>(db, this.Uri);
		}
		
		public static void Update (SwisContext db, DiscoveryLogNodes entityToUpdate, String[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update (SwisContext db, String[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete (SwisContext db, DiscoveryLogNodes entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		
		public static void BulkDelete (SwisContext db, DiscoveryLogNodes[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete (SwisContext db) {
			SwisEntity.Delete(db, this);
		}
    }

    /// <summary>
    /// Discovery run records: result code and text, error message, profile, batch and finish time.
    /// They have two navigation links, to log items and to discovery profiles, and each link has
    /// its own cache, Associated property and Get method.
    /// </summary>
    [EntityAttribute("Orion.DiscoveryLogs")]
    public class DiscoveryLogs: Entity, ISwisEntity {
    	
    	/// <summary>
    	/// AutoImport, FinishedTimeStamp, ProfileID and Result are non-nullable. An unset instance
    	/// therefore reports false, DateTime.MinValue and 0 instead of null, and those defaults
    	/// never went through SetValue.
    	/// </summary>
    	private Boolean _AutoImport;
    	private Guid? _BatchID;
    	private Int32? _DiscoveryLogID;
    	private String _ErrorMessage;
    	private DateTime _FinishedTimeStamp;
    	private Int32 _ProfileID;
    	private Int32 _Result;
    	private String _ResultDescription;
    	/// <summary>
    	/// _Items and _Profile are separate caches filled by GetItems and GetProfile. Each stays
    	/// null until its own Get method runs.
    	/// </summary>
    	private List<Object> _Items;
    	private List<Object> _Profile;
    	
    	/// <summary>
    	/// Unlike most entries, FinishedTimeStamp maps to the FinishedUTC column, so its property
    	/// name differs from its column name.
    	/// </summary>
    	public DiscoveryLogs(){
    	    this.propertyMapping = new Dictionary<String, String> {
                { "AutoImport", "dbo.DiscoveryLogs.AutoImport" },
                { "BatchID", "dbo.DiscoveryLogs.BatchID" },
                { "DiscoveryLogID", "dbo.DiscoveryLogs.DiscoveryLogID" },
                { "DisplayName", "dbo.DiscoveryLogs.ResultDescription" },
                { "ErrorMessage", "dbo.DiscoveryLogs.ErrorMessage" },
                { "FinishedTimeStamp", "dbo.DiscoveryLogs.FinishedUTC" },
                { "ProfileID", "dbo.DiscoveryLogs.ProfileID" },
                { "Result", "dbo.DiscoveryLogs.Result" },
                { "ResultDescription", "dbo.DiscoveryLogs.ResultDescription" }};
    	}
    	
    	[PropertyAttribute("AutoImport", Key=false)]
    	public Boolean AutoImport{
            get { return _AutoImport; }
            set {
                base.SetValue("AutoImport", value);
                _AutoImport = value;
            }
        }
        
    	[PropertyAttribute("BatchID", Key=false)]
    	public Guid? BatchID{
            get { return _BatchID; }
            set {
                base.SetValue("BatchID", value);
                _BatchID = value;
            }
        }
        
    	/// <summary>
    	/// DiscoveryLogID is the key of this class and, unlike the other keys in this file, is not
    	/// named ID.
    	/// </summary>
    	[PropertyAttribute("DiscoveryLogID", Key=true)]
    	public Int32? DiscoveryLogID{
            get { return _DiscoveryLogID; }
            set {
                base.SetValue("DiscoveryLogID", value);
                _DiscoveryLogID = value;
            }
        }
        
    	[PropertyAttribute("ErrorMessage", Key=false)]
    	public String ErrorMessage{
            get { return _ErrorMessage; }
            set {
                base.SetValue("ErrorMessage", value);
                _ErrorMessage = value;
            }
        }
        
    	/// <summary>
    	/// The setter stores the DateTime exactly as given, with no conversion of its kind, before
    	/// it reaches the FinishedUTC column through the mapping.
    	/// </summary>
    	[PropertyAttribute("FinishedTimeStamp", Key=false)]
    	public DateTime FinishedTimeStamp{
            get { return _FinishedTimeStamp; }
            set {
                base.SetValue("FinishedTimeStamp", value);
                _FinishedTimeStamp = value;
            }
        }
        
    	[PropertyAttribute("ProfileID", Key=false)]
    	public Int32 ProfileID{
            get { return _ProfileID; }
            set {
                base.SetValue("ProfileID", value);
                _ProfileID = value;
            }
        }
        
    	[PropertyAttribute("Result", Key=false)]
    	public Int32 Result{
            get { return _Result; }
            set {
                base.SetValue("Result", value);
                _Result = value;
            }
        }
        
    	[PropertyAttribute("ResultDescription", Key=false)]
    	public String ResultDescription{
            get { return _ResultDescription; }
            set {
                base.SetValue("ResultDescription", value);
                _ResultDescription = value;
            }
        }
        
    	/// <summary>
    	/// Items is an auto-property separate from _Items; assigning it neither calls SetValue nor
    	/// changes AssociatedItems.
    	/// </summary>
    	[PropertyAttribute("Items", NavigationProperty=true)]
		public DiscoveryLogItems Items { get;	set; }
		
    	/// <summary>
    	/// Returns a fresh list cast from _Items, or null when the cast gives null. It is empty of
    	/// data until GetItems has run.
    	/// </summary>
    	[PropertyAttribute("AssociatedItems", NavigationPropertyCollection=true)]
		public List<DiscoveryLogItems> AssociatedItems {
			get { 
			    var casted = this.CastCollection<DiscoveryLogItems>(this._Items);
                if (casted != null){
                    return casted.ToList();
                }
                
                return null;
			}
		}
    	
    	/// <summary>
    	/// GetItems checks ctx and this.Uri, then fetches the DiscoveryLogItems whose Log
    	/// navigation has this log's Uri, the reverse direction of DiscoveryLogItems.GetLog. The
    	/// results are cached in _Items.
    	/// </summary>
    	public List<DiscoveryLogItems> GetItems(SwisContext ctx){
			if (ctx == null){
				throw new ArgumentNullException("ctx");
			}
			
			if (string.IsNullOrEmpty(this.Uri)){
				throw new ArgumentNullException("Uri");
			}
			
			var results = ctx.Entity<DiscoveryLogItems>().Where(p => p.Log.Uri == this.Uri).ToList();
			this._Items = CastCollection<object>(results);
			return results;
		}
		
    	/// <summary>
    	/// Profile points to DiscoveryProfiles; like the other navigation auto-properties, SetValue
    	/// does not track it.
    	/// </summary>
    	[PropertyAttribute("Profile", NavigationProperty=true)]
		public DiscoveryProfiles Profile { get;	set; }
		
    	/// <summary>
    	/// Reads only the _Profile cache, so it shows nothing useful until GetProfile has filled
    	/// it.
    	/// </summary>
    	[PropertyAttribute("AssociatedProfile", NavigationPropertyCollection=true)]
		public List<DiscoveryProfiles> AssociatedProfile {
			get { 
			    var casted = this.CastCollection<DiscoveryProfiles>(this._Profile);
                if (casted != null){
                    return casted.ToList();
                }
                
                return null;
			}
		}
    	
    	/// <summary>
    	/// GetProfile returns a profile only when its Logs navigation has this log's Uri. Each call
    	/// overwrites _Profile and leaves _Items untouched.
    	/// </summary>
    	public List<DiscoveryProfiles> GetProfile(SwisContext ctx){
			if (ctx == null){
				throw new ArgumentNullException("ctx");
			}
			
			if (string.IsNullOrEmpty(this.Uri)){
				throw new ArgumentNullException("Uri");
			}
			
			var results = ctx.Entity<DiscoveryProfiles>().Where(p => p.Logs.Uri == this.Uri).ToList();
			this._Profile = CastCollection<object>(results);
			return results;
		}
		
    	
    	/// <summary>
    	/// Forwarding under Orion.DiscoveryLogs, with the same name as in EntityAttribute.
    	/// </summary>
    	public static DiscoveryLogs Create (SwisContext db, DiscoveryLogs entityToCreate) {
			return SwisEntity.Create<DiscoveryLogs>(db, "Orion.DiscoveryLogs", entityToCreate);
		}
		
		public DiscoveryLogs Create (SwisContext db) {
			return SwisEntity.Create<DiscoveryLogs>(db, "Orion.DiscoveryLogs", this);
		}
    
		public static DiscoveryLogs Read (SwisContext db, String Uri){
			return SwisEntity.Read<DiscoveryLogs>(db, Uri);
		}
		
		public DiscoveryLogs Read (SwisContext db){
			return SwisEntity.Read<DiscoveryLogs>(db, this.Uri);
		}
		
		public static void Update (SwisContext db, DiscoveryLogs entityToUpdate, String[] propertySet = null) {
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update (SwisContext db, String[] propertySet = null) {
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete (SwisContext db, DiscoveryLogs entityToDelete) {
			SwisEntity.Delete(db, entityToDelete);
		}
		
		/// <summary>
		/// BulkDelete passes the array on as it is; this class adds no check for a null or empty
		/// array.
		/// </summary>
		public static void BulkDelete (SwisContext db, DiscoveryLogs[] entitiesToDelete) {
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete (SwisContext db) {
			SwisEntity.Delete(db, this);
		}
    }

}

/*
 * Wraps one message-source record as an entity whose properties map onto columns of
 * dbo.OrionLog_LogEntryMessageSource. Each property setter reports its value through SetValue and
 * then keeps it in a backing field, which the getter returns. Two lookups, GetEvents and
 * GetOrionNode, query related entities through a SwisContext by matching this entity's Uri. They
 * cache the rows in a List<object> field that the matching Associated* property later reads back.
 * Calling the Associated* property first returns no fetched rows, because only the Get* method
 * fills the cache. Static and instance Create, Read, Update and Delete calls all pass through to
 * SwisEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    /// <summary>
    /// The entity name in this attribute is the same string that both Create overloads pass to
    /// SwisEntity.Create, so the two must be kept equal if either changes.
    /// </summary>
    [EntityAttribute ( "Orion.OLM.MessageSources" )]
    public class MessageSources : System.Entity, ISwisEntity
    {

        /// <summary>
        /// Each key in propertyMapping is a property name used by PropertyAttribute and SetValue,
        /// and each value is its column. The names usually match, but MessageSourceID maps to the
        /// LogEntryMessageSourceID column, so a property's name is not always its column's name.
        /// </summary>
        public MessageSources()
        {
            propertyMapping = new Dictionary<string, string>()
            {
                {"Caption", "dbo.OrionLog_LogEntryMessageSource.Caption"},
                {"Created", "dbo.OrionLog_LogEntryMessageSource.Created"},
                {"EngineID", "dbo.OrionLog_LogEntryMessageSource.EngineID"},
                {"IPAddress", "dbo.OrionLog_LogEntryMessageSource.IPAddress"},
                {"MachineType", "dbo.OrionLog_LogEntryMessageSource.MachineType"},
                {"MessageSourceID", "dbo.OrionLog_LogEntryMessageSource.LogEntryMessageSourceID"},
                {"NodeID", "dbo.OrionLog_LogEntryMessageSource.NodeID"},
                {"Status", "dbo.OrionLog_LogEntryMessageSource.Status"},
                {"Vendor", "dbo.OrionLog_LogEntryMessageSource.Vendor"},            
                };
        }
        #region Property declarations
    
        private global::System.String _Caption;
    
        [PropertyAttribute("Caption")]
        public global::System.String Caption
        {
          // SetValue is called with the same name as the propertyMapping key before the field is
          // stored; every setter in this class follows that order, and the getter reads only the
          // field.
          set 
          {
            this.SetValue("Caption", value);
            this._Caption = value;
          }
          get
          {
            return this._Caption;
          }
        }
       
        private global::System.Nullable<global::System.DateTime> _Created;
    
        [PropertyAttribute("Created")]
        public global::System.Nullable<global::System.DateTime> Created
        {
          set 
          {
            this.SetValue("Created", value);
            this._Created = value;
          }
          get
          {
            return this._Created;
          }
        }
       
        private global::System.Nullable<global::System.Int32> _EngineID;
    
        [PropertyAttribute("EngineID")]
        public global::System.Nullable<global::System.Int32> EngineID
        {
          set 
          {
            this.SetValue("EngineID", value);
            this._EngineID = value;
          }
          get
          {
            return this._EngineID;
          }
        }
       
        private global::System.String _IPAddress;
    
        [PropertyAttribute("IPAddress")]
        public global::System.String IPAddress
        {
          set 
          {
            this.SetValue("IPAddress", value);
            this._IPAddress = value;
          }
          get
          {
            return this._IPAddress;
          }
        }
       
        private global::System.String _MachineType;
    
        [PropertyAttribute("MachineType")]
        public global::System.String MachineType
        {
          set 
          {
            this.SetValue("MachineType", value);
            this._MachineType = value;
          }
          get
          {
            return this._MachineType;
          }
        }
       
        private global::System.Nullable<global::System.Int32> _MessageSourceID;

        /// <summary>
        /// Key=true marks MessageSourceID as the entity key; it is the only property in this class
        /// flagged that way.
        /// </summary>
        [PropertyAttribute("MessageSourceID", Key=true)]
        public global::System.Nullable<global::System.Int32> MessageSourceID
        {
          set 
          {
            this.SetValue("MessageSourceID", value);
            this._MessageSourceID = value;
          }
          get
          {
            return this._MessageSourceID;
          }
        }
       
        private global::System.Nullable<global::System.Int32> _NodeID;
    
        [PropertyAttribute("NodeID")]
        public global::System.Nullable<global::System.Int32> NodeID
        {
          set 
          {
            this.SetValue("NodeID", value);
            this._NodeID = value;
          }
          get
          {
            return this._NodeID;
          }
        }
       
        private global::System.Nullable<global::System.Int32> _Status;
    
        [PropertyAttribute("Status")]
        public global::System.Nullable<global::System.Int32> Status
        {
          set 
          {
            this.SetValue("Status", value);
            this._Status = value;
          }
          get
          {
            return this._Status;
          }
        }
       
        private global::System.String _Vendor;
    
        [PropertyAttribute("Vendor")]
        public global::System.String Vendor
        {
          set 
          {
            this.SetValue("Vendor", value);
            this._Vendor = value;
          }
          get
          {
            return this._Vendor;
          }
        }
       
        /// <summary>
        /// Cache shared by GetEvents, which is the only method here that assigns it, and
        /// AssociatedEvents, which only reads it; it stays null until GetEvents has run.
        /// </summary>
        private List<object> _Events;
    
        /// <summary>
        /// A plain auto-property, separate from the _Events cache; nothing in this class sets it.
        /// </summary>
        [PropertyAttribute("Events", NavigationProperty=true)]
        public LogEntry Events { get; set; }
    
        [PropertyAttribute("AssociatedEvents", NavigationPropertyCollection=true)]
        public List<LogEntry> AssociatedEvents 
        {
            // Does not query; it casts whatever GetEvents cached to LogEntry and copies it with
            // ToList. Callers therefore get a new list each time and can change it without
            // touching the cache, and a null cast result comes back as null.
            get
            {
                var list = CastCollection<LogEntry>(this._Events);
                if (list != null)
                {
                    return list.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Fetches every LogEntry whose LogMessageSource has the same Uri as this entity,
        /// materialises the rows at once with ToList, caches them for AssociatedEvents and returns
        /// the typed list. An entity with no matching entries gets an empty list.
        /// </summary>
        public List<LogEntry> GetEvents (SwisContext ctx)
        {
            if (ctx == null) 
            {
                throw new ArgumentNullException("ctx");
            }
            // Because the match is on Uri, an empty Uri is rejected as well as a null one, both
            // with an ArgumentNullException naming "Uri".
            if (string.IsNullOrEmpty(this.Uri)) 
            {
                throw new ArgumentNullException("Uri");
            }
            var data = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntry>()
                     .Where(p => p.LogMessageSource.Uri == this.Uri)
                     .ToList();
            // The cache holds the same rows as the returned list, cast to object, so that
            // AssociatedEvents can cast them back later.
            this._Events = CastCollection<object>(data);
            return data;
        }
        
        private List<object> _OrionNode;
    
        [PropertyAttribute("OrionNode", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes OrionNode { get; set; }
    
        [PropertyAttribute("AssociatedOrionNode", NavigationPropertyCollection=true)]
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedOrionNode 
        {
            get
            {
                var list = CastCollection<Orion.Nodes>(this._OrionNode);
                if (list != null)
                {
                    return list.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Same steps as GetEvents, but it queries the Orion.Nodes entity, filters it on
        /// LogMessageSource.Uri equal to this Uri and fills the _OrionNode cache that
        /// AssociatedOrionNode reads.
        /// </summary>
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetOrionNode (SwisContext ctx)
        {
            if (ctx == null) 
            {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri)) 
            {
                throw new ArgumentNullException("Uri");
            }
            var data = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>()
                     .Where(p => p.LogMessageSource.Uri == this.Uri)
                     .ToList();
            this._OrionNode = CastCollection<object>(data);
            return data;
        }
        #endregion

        #region static methods implementation

        /// <summary>
        /// Sends the given entity to SwisEntity.Create under the entity name and returns what that
        /// call returns.
        /// </summary>
        public static MessageSources Create (SwisContext db, MessageSources entityToCreate) {
            return SwisEntity.Create<MessageSources>(db, "Orion.OLM.MessageSources", entityToCreate);
        }
    
        /// <summary>
        /// Instance form of Create that passes this object as the entity to create.
        /// </summary>
        public MessageSources Create (SwisContext db) {
            return SwisEntity.Create<MessageSources>(db, "Orion.OLM.MessageSources", this);
        }

        /// <summary>
        /// Reads an entity by the Uri the caller supplies; the instance overload below uses this
        /// object's own Uri instead.
        /// </summary>
        public static MessageSources Read(SwisContext db, string Uri) {
            return SwisEntity.Read<MessageSources>(db, Uri);
        }
    
        public MessageSources Read (SwisContext db) {
            return SwisEntity.Read<MessageSources>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet, the default, is passed through to SwisEntity.Update unchanged, so
        /// SwisEntity decides which properties are written in that case.
        /// </summary>
        public static void Update (SwisContext db, MessageSources entityToUpdate, string[] propertySet =null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update (SwisContext db,string[] propertySet =null) {
            SwisEntity.Update(db, this, propertySet);
        }
    
        public static void Delete (SwisContext db, MessageSources entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
    
        /// <summary>
        /// The whole array is handed to SwisEntity in one BulkDelete call rather than deleted one
        /// entity at a time here.
        /// </summary>
        public static void BulkDelete (SwisContext db, MessageSources[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete (SwisContext db) {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}

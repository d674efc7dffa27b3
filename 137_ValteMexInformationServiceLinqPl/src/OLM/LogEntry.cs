using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    /// <summary>
    /// This class represents Orion.OLM.LogEntry entity.
    /// </summary>
    [EntityAttribute("Orion.OLM.LogEntry")]
    public class LogEntry: ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        private DateTime _DateTime;
        private string _Level;
        private string _LevelKey;
        private Nullable<long> _LogEntryID;
        private Nullable<int> _LogEntryLevelID;
        private Nullable<int> _LogEntryTypeID;
        private string _Message;
        private Nullable<global::System.DateTime> _MessageDateTime;
        private Nullable<int> _MessageSourceID;
        private Nullable<int> _NodeID;
        private List<object> _FieldValues;
        private List<object> _LogMessageSource;
        private List<object> _LogType;
        private List<object> _SecondarySources;
        private List<object> _Tags;
        public LogEntry()
        {
            // Level and LevelKey read from the OrionLog_LogEntryLevel table, while the rest read
            // from views. LogEntryTypeID is mapped to the LogEntrySourceID column, not to a column
            // named after itself. The navigation properties have no entry here.
            propertyMapping = new Dictionary<string, string>() {{"DateTime","dbo.OrionLog_LogEntryView.DateTime"},{"Level","dbo.OrionLog_LogEntryLevel.DisplayName"},{"LevelKey","dbo.OrionLog_LogEntryLevel.Name"},{"LogEntryID","dbo.OrionLog_LogEntryView.LogEntryID"},{"LogEntryLevelID","dbo.OrionLog_LogEntryView.LogEntryLevelID"},{"LogEntryTypeID","dbo.OrionLog_LogEntryView.LogEntrySourceID"},{"Message","dbo.OrionLog_LogEntryMessageView.Message"},{"MessageDateTime","dbo.OrionLog_LogEntryView.MessageDateTime"},{"MessageSourceID","dbo.OrionLog_LogEntryView.LogEntryMessageSourceID"},{"NodeID","dbo.OrionLog_LogEntryView.NodeID"}};
        }
        
        /// <summary>
        /// Gets or sets DateTime property.
        /// </summary>
        [PropertyAttribute("DateTime")]
        public DateTime DateTime
        {
            get { return _DateTime; }
            set {
                // DateTime is not nullable, so an unset instance holds DateTime.MinValue, and an
                // update with no propertySet sends that value.
                SetValue("DateTime", value);
                _DateTime = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Level property.
        /// </summary>
        [PropertyAttribute("Level")]
        public string Level
        {
            get { return _Level; }
            set {
                SetValue("Level", value);
                _Level = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LevelKey property.
        /// </summary>
        [PropertyAttribute("LevelKey")]
        public string LevelKey
        {
            get { return _LevelKey; }
            set {
                SetValue("LevelKey", value);
                _LevelKey = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LogEntryID property.
        /// </summary>
        [PropertyAttribute("LogEntryID", Key = true)]
        public Nullable<long> LogEntryID
        {
            get { return _LogEntryID; }
            set {
                // LogEntryID is the key and is a long. Changing it after a read changes which
                // entry the later update or delete targets.
                SetValue("LogEntryID", value);
                _LogEntryID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LogEntryLevelID property.
        /// </summary>
        [PropertyAttribute("LogEntryLevelID")]
        public Nullable<int> LogEntryLevelID
        {
            get { return _LogEntryLevelID; }
            set {
                SetValue("LogEntryLevelID", value);
                _LogEntryLevelID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LogEntryTypeID property.
        /// </summary>
        [PropertyAttribute("LogEntryTypeID")]
        public Nullable<int> LogEntryTypeID
        {
            get { return _LogEntryTypeID; }
            set {
                // This is stored under the name LogEntryTypeID, but propertyMapping sends it to
                // the LogEntrySourceID column.
                SetValue("LogEntryTypeID", value);
                _LogEntryTypeID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Message property.
        /// </summary>
        [PropertyAttribute("Message")]
        public string Message
        {
            get { return _Message; }
            set {
                SetValue("Message", value);
                _Message = value;
            }
        }
        
        /// <summary>
        /// Gets or sets MessageDateTime property.
        /// </summary>
        [PropertyAttribute("MessageDateTime")]
        public Nullable<global::System.DateTime> MessageDateTime
        {
            get { return _MessageDateTime; }
            set {
                SetValue("MessageDateTime", value);
                _MessageDateTime = value;
            }
        }
        
        /// <summary>
        /// Gets or sets MessageSourceID property.
        /// </summary>
        [PropertyAttribute("MessageSourceID")]
        public Nullable<int> MessageSourceID
        {
            get { return _MessageSourceID; }
            set {
                SetValue("MessageSourceID", value);
                _MessageSourceID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets NodeID property.
        /// </summary>
        [PropertyAttribute("NodeID")]
        public Nullable<int> NodeID
        {
            get { return _NodeID; }
            set {
                SetValue("NodeID", value);
                _NodeID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets FieldValues property.
        /// </summary>
        [PropertyAttribute("FieldValues", NavigationProperty = true)]
        public LogEntryFieldValue FieldValues
        {
            // This is a plain auto property with no SetValue call, so assigning it does not record
            // a change for Update.
            get; set;
        }
        
        /// <summary>
        /// Gets or sets AssociatedFieldValues property.
        /// </summary>
        [PropertyAttribute("AssociatedFieldValues", NavigationPropertyCollection = true)]
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntryFieldValue> AssociatedFieldValues
        {
            get {
                // This returns only what GetFieldValues cached last. It is null until that method
                // has run, and it is not refreshed from the service.
                var notEmptyList = CastCollection<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntryFieldValue>(_FieldValues);
                // ToList makes a new list on each get, so adding to or removing from the result
                // does not change the cache.
                return notEmptyList != null ? notEmptyList.ToList() : null;
            }
        }
        
        /// <summary>
        /// Gets list of related LogEntryFieldValue entities.
        /// </summary> 
        /// <param name="ctx">Instance of SwisContext class.</param>
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntryFieldValue> GetFieldValues(SwisContext ctx)
        {
            // The argument checks run before the query is built, so a null context or an entity
            // without a Uri fails fast instead of sending a query that cannot match.
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            
            // This throws ArgumentNullException for an empty Uri as well as a null one, and names
            // "Uri" even though it is not a parameter.
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            
            // This filters field values whose Event points back to this entry. The query runs at
            // ToList, so the service is hit on every call.
            var notEmptyList = ctx.Entity<LogEntryFieldValue>().
            Where(p => p.Event.Uri == this.Uri).ToList();
            // This overwrites the cache even when the result is empty. After that,
            // AssociatedFieldValues returns an empty list rather than null.
            _FieldValues = CastCollection<object>(notEmptyList);
            return notEmptyList;
        }
        
        /// <summary>
        /// Gets or sets LogMessageSource property.
        /// </summary>
        [PropertyAttribute("LogMessageSource", NavigationProperty = true)]
        public MessageSources LogMessageSource
        {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets AssociatedLogMessageSource property.
        /// </summary>
        [PropertyAttribute("AssociatedLogMessageSource", NavigationPropertyCollection = true)]
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.MessageSources> AssociatedLogMessageSource
        {
            get {
                var notEmptyList = CastCollection<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.MessageSources>(_LogMessageSource);
                return notEmptyList != null ? notEmptyList.ToList() : null;
            }
        }
        
        /// <summary>
        /// Gets list of related MessageSources entities.
        /// </summary> 
        /// <param name="ctx">Instance of SwisContext class.</param>
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.MessageSources> GetLogMessageSource(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            
            // Same pattern as GetFieldValues: match on the reverse link Events, run the query at
            // once, and replace the cache that AssociatedLogMessageSource reads.
            var notEmptyList = ctx.Entity<MessageSources>().
            Where(p => p.Events.Uri == this.Uri).ToList();
            _LogMessageSource = CastCollection<object>(notEmptyList);
            return notEmptyList;
        }
        
        /// <summary>
        /// Gets or sets LogType property.
        /// </summary>
        [PropertyAttribute("LogType", NavigationProperty = true)]
        public LogEntryType LogType
        {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets AssociatedLogType property.
        /// </summary>
        [PropertyAttribute("AssociatedLogType", NavigationPropertyCollection = true)]
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntryType> AssociatedLogType
        {
            get {
                var notEmptyList = CastCollection<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntryType>(_LogType);
                return notEmptyList != null ? notEmptyList.ToList() : null;
            }
        }
        
        /// <summary>
        /// Gets list of related LogEntryType entities.
        /// </summary> 
        /// <param name="ctx">Instance of SwisContext class.</param>
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntryType> GetLogType(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            
            // The query runs on every call. The result replaces the cache read by
            // AssociatedLogType.
            var notEmptyList = ctx.Entity<LogEntryType>().
            Where(p => p.Events.Uri == this.Uri).ToList();
            _LogType = CastCollection<object>(notEmptyList);
            return notEmptyList;
        }
        
        /// <summary>
        /// Gets or sets SecondarySources property.
        /// </summary>
        [PropertyAttribute("SecondarySources", NavigationProperty = true)]
        public LogEntrySecondarySources SecondarySources
        {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets AssociatedSecondarySources property.
        /// </summary>
        [PropertyAttribute("AssociatedSecondarySources", NavigationPropertyCollection = true)]
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntrySecondarySources> AssociatedSecondarySources
        {
            get {
                var notEmptyList = CastCollection<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntrySecondarySources>(_SecondarySources);
                return notEmptyList != null ? notEmptyList.ToList() : null;
            }
        }
        
        /// <summary>
        /// Gets list of related LogEntrySecondarySources entities.
        /// </summary> 
        /// <param name="ctx">Instance of SwisContext class.</param>
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntrySecondarySources> GetSecondarySources(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            
            // The query runs on every call. The result replaces the cache read by
            // AssociatedSecondarySources.
            var notEmptyList = ctx.Entity<LogEntrySecondarySources>().
            Where(p => p.Events.Uri == this.Uri).ToList();
            _SecondarySources = CastCollection<object>(notEmptyList);
            return notEmptyList;
        }
        
        /// <summary>
        /// Gets or sets Tags property.
        /// </summary>
        [PropertyAttribute("Tags", NavigationProperty = true)]
        public Tags Tags
        {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets AssociatedTags property.
        /// </summary>
        [PropertyAttribute("AssociatedTags", NavigationPropertyCollection = true)]
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.Tags> AssociatedTags
        {
            get {
                var notEmptyList = CastCollection<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.Tags>(_Tags);
                return notEmptyList != null ? notEmptyList.ToList() : null;
            }
        }
        
        /// <summary>
        /// Gets list of related Tags entities.
        /// </summary> 
        /// <param name="ctx">Instance of SwisContext class.</param>
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.Tags> GetTags(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            
            // The query runs on every call. The result replaces the cache read by AssociatedTags.
            var notEmptyList = ctx.Entity<Tags>().
            Where(p => p.Events.Uri == this.Uri).ToList();
            _Tags = CastCollection<object>(notEmptyList);
            return notEmptyList;
        }
        
        /// <summary>
        /// Method with return type for Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="parameters">Array of parameters.</param>
        public static T UidExtractDate<T>(SwisContext db, params object[] parameters)
        {
            // This calls the service verb UidExtractDate by name. The arguments are passed through
            // unchecked, so their count and types must match what the service expects, or the call
            // fails there.
            return SwisEntity.Invoke<T>(db, "Orion.OLM.LogEntry", "UidExtractDate", parameters);
        }
        /// <summary>
        /// Method without return type for Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="parameters">Array of parameters.</param>
        public static void UidExtractDate(SwisContext db, params object[] parameters)
        {
            // Same call as the generic form, but the result is thrown away. Use it only when the
            // side effect is all that is needed.
            SwisEntity.Invoke<object>(db, "Orion.OLM.LogEntry", "UidExtractDate", parameters);
        }
        /// <summary>
        /// Method with return type for Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="parameters">Array of parameters.</param>
        public static T UidMaxForDate<T>(SwisContext db, params object[] parameters)
        {
            // This calls the service verb UidMaxForDate by name. The caller must give T and the
            // parameters in the form the service expects.
            return SwisEntity.Invoke<T>(db, "Orion.OLM.LogEntry", "UidMaxForDate", parameters);
        }
        /// <summary>
        /// Method without return type for Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="parameters">Array of parameters.</param>
        public static void UidMaxForDate(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.OLM.LogEntry", "UidMaxForDate", parameters);
        }
        /// <summary>
        /// Method with return type for Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="parameters">Array of parameters.</param>
        public static T UidMinForDate<T>(SwisContext db, params object[] parameters)
        {
            // This calls the service verb UidMinForDate by name with the same pass-through rules
            // as UidMaxForDate.
            return SwisEntity.Invoke<T>(db, "Orion.OLM.LogEntry", "UidMinForDate", parameters);
        }
        /// <summary>
        /// Method without return type for Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="parameters">Array of parameters.</param>
        public static void UidMinForDate(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.OLM.LogEntry", "UidMinForDate", parameters);
        }
        
        /// <summary>
        /// Creates a new Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToCreate">Instance of Orion.OLM.LogEntry entity to be created.</param>
        public static LogEntry Create(SwisContext db, LogEntry entityToCreate)
        {
            // Navigation properties and cached lists are not in propertyMapping, so only the
            // mapped scalar values can reach the service here.
            return SwisEntity.Create<LogEntry>(db, "Orion.OLM.LogEntry", entityToCreate);
        }
        
        /// <summary>
        /// Creates a new Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public LogEntry Create(SwisContext db)
        {
            return SwisEntity.Create<LogEntry>(db, "Orion.OLM.LogEntry", this);
        }
        
        /// <summary>
        /// Reads unique Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="Uri">URI of entity.</param>
        public static LogEntry Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<LogEntry>(db, Uri);
        }
        
        /// <summary>
        /// Reads unique Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public LogEntry Read(SwisContext db)
        {
            return SwisEntity.Read<LogEntry>(db, this.Uri);
        }
        /// <summary>
        /// Updates Orion.OLM.LogEntry entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToUpdate">Instance of entity to be updated.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public static void Update(SwisContext db, LogEntry entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet also sends DateTime even if it was never set, so name the
            // properties to change when the instance was built by hand.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        /// <summary>
        /// Updates current instance of Orion.OLM.LogEntry entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// Delete Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToDelete">Orion.OLM.LogEntry entity to be deleted.</param>
        public static void Delete(SwisContext db, LogEntry entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Delete array of Orion.OLM.LogEntry entities.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entitiesToDelete">Orion.OLM.LogEntry entities to be deleted.</param>
        public static void BulkDelete(SwisContext db, LogEntry[] entitiesToDelete)
        {
            // All entries are sent in one call. Empty or duplicate input is handled by
            // SwisEntity.BulkDelete.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Delete current instance of Orion.OLM.LogEntry entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

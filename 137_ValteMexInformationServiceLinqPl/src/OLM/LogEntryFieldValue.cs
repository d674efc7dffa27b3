using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    /// <summary>
    /// This class represents Orion.OLM.LogEntryFieldValue entity.
    /// </summary>
    [EntityAttribute("Orion.OLM.LogEntryFieldValue")]
    public class LogEntryFieldValue: ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        private Nullable<global::System.DateTime> _DateTimeValue;
        private Nullable<short> _LogEntryFieldID;
        private Nullable<long> _LogEntryFieldValueID;
        private Nullable<long> _LogEntryID;
        private string _Name;
        private Nullable<double> _NumericValue;
        private string _TextValue;
        private List<object> _Event;
        public LogEntryFieldValue()
        {
            // LogEntryFieldValueID is declared as a key but has no entry in this map, unlike the
            // other properties.
            propertyMapping = new Dictionary<string, string>() {{"DateTimeValue","dbo.OrionLog_LogEntryFieldValueView.DateTimeValue"},{"LogEntryFieldID","dbo.OrionLog_LogEntryFieldValueView.LogEntryFieldID"},{"LogEntryID","dbo.OrionLog_LogEntryFieldValueView.LogEntryID"},{"Name","dbo.OrionLog_LogEntryFieldValueView.Name"},{"NumericValue","dbo.OrionLog_LogEntryFieldValueView.NumericValue"},{"TextValue","dbo.OrionLog_LogEntryFieldValueView.TextValue"}};
        }
        
        /// <summary>
        /// Gets or sets DateTimeValue property.
        /// </summary>
        [PropertyAttribute("DateTimeValue")]
        public Nullable<global::System.DateTime> DateTimeValue
        {
            get { return _DateTimeValue; }
            set {
                SetValue("DateTimeValue", value);
                _DateTimeValue = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LogEntryFieldID property.
        /// </summary>
        [PropertyAttribute("LogEntryFieldID", Key = true)]
        public Nullable<short> LogEntryFieldID
        {
            get { return _LogEntryFieldID; }
            set {
                // This is one of two Key properties. It is a short, so values outside -32768 to
                // 32767 cannot be held.
                SetValue("LogEntryFieldID", value);
                _LogEntryFieldID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LogEntryFieldValueID property.
        /// </summary>
        [PropertyAttribute("LogEntryFieldValueID", Key = true)]
        public Nullable<long> LogEntryFieldValueID
        {
            get { return _LogEntryFieldValueID; }
            set {
                // This is the second Key property, but it is missing from propertyMapping, so its
                // value is not tied to any column.
                SetValue("LogEntryFieldValueID", value);
                _LogEntryFieldValueID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LogEntryID property.
        /// </summary>
        [PropertyAttribute("LogEntryID")]
        public Nullable<long> LogEntryID
        {
            get { return _LogEntryID; }
            set {
                SetValue("LogEntryID", value);
                _LogEntryID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Name property.
        /// </summary>
        [PropertyAttribute("Name")]
        public string Name
        {
            get { return _Name; }
            set {
                SetValue("Name", value);
                _Name = value;
            }
        }
        
        /// <summary>
        /// Gets or sets NumericValue property.
        /// </summary>
        [PropertyAttribute("NumericValue")]
        public Nullable<double> NumericValue
        {
            get { return _NumericValue; }
            // Each field value comes as one of three typed values: a date, a number or text. Which
            // one is filled depends on the data read back.
            set {
                SetValue("NumericValue", value);
                _NumericValue = value;
            }
        }
        
        /// <summary>
        /// Gets or sets TextValue property.
        /// </summary>
        [PropertyAttribute("TextValue")]
        public string TextValue
        {
            get { return _TextValue; }
            set {
                SetValue("TextValue", value);
                _TextValue = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Event property.
        /// </summary>
        [PropertyAttribute("Event", NavigationProperty = true)]
        public LogEntry Event
        {
            // This is a plain auto property, so assigning it is not tracked by SetValue and is not
            // sent on update.
            get; set;
        }
        
        /// <summary>
        /// Gets or sets AssociatedEvent property.
        /// </summary>
        [PropertyAttribute("AssociatedEvent", NavigationPropertyCollection = true)]
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntry> AssociatedEvent
        {
            get {
                // This returns the list cached by GetEvent, or null if GetEvent has not run on
                // this instance.
                var notEmptyList = CastCollection<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntry>(_Event);
                return notEmptyList != null ? notEmptyList.ToList() : null;
            }
        }
        
        /// <summary>
        /// Gets list of related LogEntry entities.
        /// </summary> 
        /// <param name="ctx">Instance of SwisContext class.</param>
        public List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogEntry> GetEvent(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            
            // An entity without a Uri cannot be matched, so the method stops here before building
            // the query.
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            
            // This finds log entries whose FieldValues link points at this value, the reverse of
            // LogEntry.GetFieldValues. The query runs at once.
            var notEmptyList = ctx.Entity<LogEntry>().
            Where(p => p.FieldValues.Uri == this.Uri).ToList();
            // This replaces the cache every time, so AssociatedEvent shows only the latest result.
            _Event = CastCollection<object>(notEmptyList);
            return notEmptyList;
        }
        
        /// <summary>
        /// Creates a new Orion.OLM.LogEntryFieldValue entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToCreate">Instance of Orion.OLM.LogEntryFieldValue entity to be created.</param>
        public static LogEntryFieldValue Create(SwisContext db, LogEntryFieldValue entityToCreate)
        {
            // The literal entity name must match the EntityAttribute on this class.
            return SwisEntity.Create<LogEntryFieldValue>(db, "Orion.OLM.LogEntryFieldValue", entityToCreate);
        }
        
        /// <summary>
        /// Creates a new Orion.OLM.LogEntryFieldValue entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public LogEntryFieldValue Create(SwisContext db)
        {
            return SwisEntity.Create<LogEntryFieldValue>(db, "Orion.OLM.LogEntryFieldValue", this);
        }
        
        /// <summary>
        /// Reads unique Orion.OLM.LogEntryFieldValue entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="Uri">URI of entity.</param>
        public static LogEntryFieldValue Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<LogEntryFieldValue>(db, Uri);
        }
        
        /// <summary>
        /// Reads unique Orion.OLM.LogEntryFieldValue entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public LogEntryFieldValue Read(SwisContext db)
        {
            return SwisEntity.Read<LogEntryFieldValue>(db, this.Uri);
        }
        /// <summary>
        /// Updates Orion.OLM.LogEntryFieldValue entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToUpdate">Instance of entity to be updated.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public static void Update(SwisContext db, LogEntryFieldValue entityToUpdate, string[] propertySet = null)
        {
            // With no propertySet, all mapped properties are sent. LogEntryFieldValueID is not
            // among them because it has no mapping.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        /// <summary>
        /// Updates current instance of Orion.OLM.LogEntryFieldValue entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// Delete Orion.OLM.LogEntryFieldValue entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToDelete">Orion.OLM.LogEntryFieldValue entity to be deleted.</param>
        public static void Delete(SwisContext db, LogEntryFieldValue entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Delete array of Orion.OLM.LogEntryFieldValue entities.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entitiesToDelete">Orion.OLM.LogEntryFieldValue entities to be deleted.</param>
        public static void BulkDelete(SwisContext db, LogEntryFieldValue[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Delete current instance of Orion.OLM.LogEntryFieldValue entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Maps the Metadata.Property entity of the information service to a typed class whose properties
 * each describe one trait of an entity property, such as whether it can be created, read,
 * filtered, grouped or sorted, and its type, units and allowed values. Every settable property
 * passes its new value to base.SetValue before storing it in a private field, and its getter reads
 * only that field. Two navigation pairs link a record to Entity and PropertyMetadata rows: a Get
 * method queries the context by this record's Uri and caches the result, and the matching
 * Associated property reads that cache back. Create, Read, Update, Delete and BulkDelete forward
 * to SwisEntity, in static forms that take the target and instance forms that pass this.
 */
namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using ValteMex.InformationService.Linq;

    /// <summary>
    /// This name matches the type string passed to SwisEntity.Create below; changing one without
    /// the other would have them name different entity types.
    /// </summary>
    [EntityAttribute("Metadata.Property")]
    public class Property: ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        /// <summary>
        /// Each instance builds its own mapping, so filling it never touches another instance's
        /// table.
        /// </summary>
        public Property()
        {
            // Keys are short names and values prefix them with Metadata.Property., so IsKey maps
            // to Metadata.Property.IsKey; each property below uses one string for its
            // PropertyAttribute, its SetValue call and its key here, and the table holds 27
            // entries.
            this.propertyMapping = new Dictionary<string, string>() {{ "CanCreate", "Metadata.Property.CanCreate" }, { "CanRead", "Metadata.Property.CanRead" }, { "CanUpdate", "Metadata.Property.CanUpdate" }, { "Description", "Metadata.Property.Description" }, { "DisplayName", "Metadata.Property.DisplayName" }, { "EntityName", "Metadata.Property.EntityName" }, { "Events", "Metadata.Property.Events" }, { "FilterBy", "Metadata.Property.FilterBy" }, { "GroupBy", "Metadata.Property.GroupBy" }, { "InstanceType", "Metadata.Property.InstanceType" }, { "IsInherited", "Metadata.Property.IsInherited" }, { "IsInjected", "Metadata.Property.IsInjected" }, { "IsInternal", "Metadata.Property.IsInternal" }, { "IsKey", "Metadata.Property.IsKey" }, { "IsMetric", "Metadata.Property.IsMetric" }, { "IsNavigable", "Metadata.Property.IsNavigable" }, { "IsNullable", "Metadata.Property.IsNullable" }, { "IsObsolete", "Metadata.Property.IsObsolete" }, { "IsSortable", "Metadata.Property.IsSortable" }, { "MaxValue", "Metadata.Property.MaxValue" }, { "MinValue", "Metadata.Property.MinValue" }, { "Name", "Metadata.Property.Name" }, { "ObsolescenceReason", "Metadata.Property.ObsolescenceReason" }, { "Summary", "Metadata.Property.Summary" }, { "Type", "Metadata.Property.Type" }, { "Units", "Metadata.Property.Units" }, { "Values", "Metadata.Property.Values" }};
        }

        /// <summary>
        /// Nullable so that an unset flag stays null and can be told apart from an explicit false.
        /// </summary>
        private Nullable<bool> _CanCreate;

        [PropertyAttribute("CanCreate")]
        public Nullable<bool> CanCreate
        {
            set
            {
                // The base receives the value before the field is written, and the getter reads
                // the field alone, so the two stay in step only when the value goes through this
                // setter.
                base.SetValue("CanCreate", value);
                this._CanCreate = value;
            }
            get
            {
                return this._CanCreate;
            }
        }

        private Nullable<bool> _CanRead;

        [PropertyAttribute("CanRead")]
        public Nullable<bool> CanRead
        {
            set
            {
                base.SetValue("CanRead", value);
                this._CanRead = value;
            }
            get
            {
                return this._CanRead;
            }
        }

        private Nullable<bool> _CanUpdate;

        [PropertyAttribute("CanUpdate")]
        public Nullable<bool> CanUpdate
        {
            set
            {
                base.SetValue("CanUpdate", value);
                this._CanUpdate = value;
            }
            get
            {
                return this._CanUpdate;
            }
        }

        /// <summary>
        /// Events is held as one string, unlike Values, which is an array.
        /// </summary>
        private string _Events;

        [PropertyAttribute("Events")]
        public string Events
        {
            set
            {
                base.SetValue("Events", value);
                this._Events = value;
            }
            get
            {
                return this._Events;
            }
        }

        /// <summary>
        /// FilterBy and GroupBy follow the same nullable flag pattern as the other Can and Is
        /// properties.
        /// </summary>
        private Nullable<bool> _FilterBy;

        [PropertyAttribute("FilterBy")]
        public Nullable<bool> FilterBy
        {
            set
            {
                base.SetValue("FilterBy", value);
                this._FilterBy = value;
            }
            get
            {
                return this._FilterBy;
            }
        }

        private Nullable<bool> _GroupBy;

        [PropertyAttribute("GroupBy")]
        public Nullable<bool> GroupBy
        {
            set
            {
                base.SetValue("GroupBy", value);
                this._GroupBy = value;
            }
            get
            {
                return this._GroupBy;
            }
        }

        private Nullable<bool> _IsInherited;

        [PropertyAttribute("IsInherited")]
        public Nullable<bool> IsInherited
        {
            set
            {
                base.SetValue("IsInherited", value);
                this._IsInherited = value;
            }
            get
            {
                return this._IsInherited;
            }
        }

        private Nullable<bool> _IsInjected;

        [PropertyAttribute("IsInjected")]
        public Nullable<bool> IsInjected
        {
            set
            {
                base.SetValue("IsInjected", value);
                this._IsInjected = value;
            }
            get
            {
                return this._IsInjected;
            }
        }

        private Nullable<bool> _IsInternal;

        [PropertyAttribute("IsInternal")]
        public Nullable<bool> IsInternal
        {
            set
            {
                base.SetValue("IsInternal", value);
                this._IsInternal = value;
            }
            get
            {
                return this._IsInternal;
            }
        }

        private Nullable<bool> _IsKey;

        [PropertyAttribute("IsKey")]
        public Nullable<bool> IsKey
        {
            set
            {
                base.SetValue("IsKey", value);
                this._IsKey = value;
            }
            get
            {
                return this._IsKey;
            }
        }

        private Nullable<bool> _IsMetric;

        [PropertyAttribute("IsMetric")]
        public Nullable<bool> IsMetric
        {
            set
            {
                base.SetValue("IsMetric", value);
                this._IsMetric = value;
            }
            get
            {
                return this._IsMetric;
            }
        }

        private Nullable<bool> _IsNavigable;

        [PropertyAttribute("IsNavigable")]
        public Nullable<bool> IsNavigable
        {
            set
            {
                base.SetValue("IsNavigable", value);
                this._IsNavigable = value;
            }
            get
            {
                return this._IsNavigable;
            }
        }

        private Nullable<bool> _IsNullable;

        [PropertyAttribute("IsNullable")]
        public Nullable<bool> IsNullable
        {
            set
            {
                base.SetValue("IsNullable", value);
                this._IsNullable = value;
            }
            get
            {
                return this._IsNullable;
            }
        }

        private Nullable<bool> _IsObsolete;

        [PropertyAttribute("IsObsolete")]
        public Nullable<bool> IsObsolete
        {
            set
            {
                base.SetValue("IsObsolete", value);
                this._IsObsolete = value;
            }
            get
            {
                return this._IsObsolete;
            }
        }

        private Nullable<bool> _IsSortable;

        [PropertyAttribute("IsSortable")]
        public Nullable<bool> IsSortable
        {
            set
            {
                base.SetValue("IsSortable", value);
                this._IsSortable = value;
            }
            get
            {
                return this._IsSortable;
            }
        }

        /// <summary>
        /// MaxValue and MinValue are strings, so no numeric parsing or range check happens here;
        /// any text is stored as given.
        /// </summary>
        private string _MaxValue;

        [PropertyAttribute("MaxValue")]
        public string MaxValue
        {
            set
            {
                base.SetValue("MaxValue", value);
                this._MaxValue = value;
            }
            get
            {
                return this._MaxValue;
            }
        }

        private string _MinValue;

        [PropertyAttribute("MinValue")]
        public string MinValue
        {
            set
            {
                base.SetValue("MinValue", value);
                this._MinValue = value;
            }
            get
            {
                return this._MinValue;
            }
        }

        private string _Name;

        /// <summary>
        /// Key = true marks Name as this entity's key, the only property in the class with that
        /// mark.
        /// </summary>
        [PropertyAttribute("Name", Key = true)]
        public string Name
        {
            set
            {
                base.SetValue("Name", value);
                this._Name = value;
            }
            get
            {
                return this._Name;
            }
        }

        private string _ObsolescenceReason;

        [PropertyAttribute("ObsolescenceReason")]
        public string ObsolescenceReason
        {
            set
            {
                base.SetValue("ObsolescenceReason", value);
                this._ObsolescenceReason = value;
            }
            get
            {
                return this._ObsolescenceReason;
            }
        }

        private string _Summary;

        [PropertyAttribute("Summary")]
        public string Summary
        {
            set
            {
                base.SetValue("Summary", value);
                this._Summary = value;
            }
            get
            {
                return this._Summary;
            }
        }

        private string _Type;

        [PropertyAttribute("Type")]
        public string Type
        {
            set
            {
                base.SetValue("Type", value);
                this._Type = value;
            }
            get
            {
                return this._Type;
            }
        }

        private string _Units;

        [PropertyAttribute("Units")]
        public string Units
        {
            set
            {
                base.SetValue("Units", value);
                this._Units = value;
            }
            get
            {
                return this._Units;
            }
        }

        /// <summary>
        /// The setter keeps the caller's array reference itself, so later changes to that array's
        /// elements show through this getter.
        /// </summary>
        private string[] _Values;

        [PropertyAttribute("Values")]
        public string[] Values
        {
            set
            {
                base.SetValue("Values", value);
                this._Values = value;
            }
            get
            {
                return this._Values;
            }
        }

        /// <summary>
        /// Set only by callers; GetEntity leaves this single reference alone and fills the separate
        /// _Entity list instead.
        /// </summary>
        [PropertyAttribute("Entity", NavigationProperty = true)]
        public Entity Entity { get; set; }
        /// <summary>
        /// Cache written only by GetEntity and read by AssociatedEntity; it is null until GetEntity
        /// first runs.
        /// </summary>
        private List<object> _Entity;
        
        [PropertyAttribute("AssociatedEntity", NavigationPropertyCollection = true)]
        public List<Entity> AssociatedEntity
        {
            get
            {
                // Each read casts the cached objects back to Entity and ToList returns a new list,
                // so editing the returned list does not change the cache; a null cast result is
                // passed on as null.
                List<Entity> associatedEntity = base.CastCollection<Entity>(this._Entity);
                
                return associatedEntity == null ? null : associatedEntity.ToList();
            }
        }
        
        /// <summary>
        /// Queries every Entity whose Properties navigation points at this record's Uri, keeps the
        /// result for AssociatedEntity and returns it; calling it again re-queries and replaces the
        /// cache.
        /// </summary>
        public List<Entity> GetEntity(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // An empty Uri is rejected with the same ArgumentNullException as a null one, since
            // the filter below needs a real Uri to match.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // ToList runs the query at once, so the cached list is a snapshot taken at this call
            // and does not follow later changes on the service.
            List<Entity> entity = ctx.Entity<Entity>().Where(p => p.Properties.Uri == this.Uri).ToList();
            
            // The typed result is stored as a list of objects and cast back on each read of
            // AssociatedEntity.
            this._Entity = base.CastCollection<Object>(entity);
            
            return entity;
        }
        /// <summary>
        /// Like Entity above, this single reference is separate from the _Metadata cache that
        /// GetMetadata fills.
        /// </summary>
        [PropertyAttribute("Metadata", NavigationProperty = true)]
        public PropertyMetadata Metadata { get; set; }
        /// <summary>
        /// Null until GetMetadata runs, so AssociatedMetadata has nothing to cast before that call.
        /// </summary>
        private List<object> _Metadata;
        
        [PropertyAttribute("AssociatedMetadata", NavigationPropertyCollection = true)]
        public List<PropertyMetadata> AssociatedMetadata
        {
            get
            {
                // Same cast-and-copy step as AssociatedEntity, over the PropertyMetadata cache.
                List<PropertyMetadata> associatedMetadata = base.CastCollection<PropertyMetadata>(this._Metadata);
                
                return associatedMetadata == null ? null : associatedMetadata.ToList();
            }
        }
        
        /// <summary>
        /// Same steps as GetEntity, but over PropertyMetadata rows whose Property navigation has
        /// this record's Uri; the result feeds AssociatedMetadata.
        /// </summary>
        public List<PropertyMetadata> GetMetadata(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // Checked before the query is built so a missing Uri fails here instead of inside the
            // filter.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            List<PropertyMetadata> metadata = ctx.Entity<PropertyMetadata>().Where(p => p.Property.Uri == this.Uri).ToList();
            
            this._Metadata = base.CastCollection<Object>(metadata);
            
            return metadata;
        }

        /// <summary>
        /// Creates an Entity that represents the Property
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <param name="entityToCreate">Any or all properties to create on the Property</param>
        /// <returns>New instance of an Property</returns>
        public static Property Create(SwisContext db, Property entityToCreate)
        {
            // The type string must match the EntityAttribute name above; entityToCreate supplies
            // the property values to send.
            return SwisEntity.Create<Property>(db, "Metadata.Property", entityToCreate);
        }

        /// <summary>
        /// Creates an Entity that represents the Property
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>New instance of an Property</returns>
        public Property Create(SwisContext db)
        {
            // Same as the static form, with this instance as the source of values.
            return SwisEntity.Create<Property>(db, "Metadata.Property", this);
        }
        
        /// <summary>
        /// Reads a specific entity instance
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>Instance of this entity</returns>
        public static Property Read(SwisContext db, string Uri)
        {
            // Looks the record up by the Uri argument alone, not by any instance state.
            return SwisEntity.Read<Property>(db, Uri);
        }

        /// <summary>
        /// Reads a specific entity instance
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>Instance of this entity</returns>
        public Property Read(SwisContext db)
        {
            // Uses this.Uri, so the instance must already carry the Uri of a stored record.
            return SwisEntity.Read<Property>(db, this.Uri);
        }

        /// <summary>
        /// Update an entity. Only the PropertySet will be updated.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void Update(SwisContext db, Property entityToUpdate, string[] propertySet = null)
        {
            // A propertySet left null is passed on as null; which properties are then written is
            // left to SwisEntity.Update.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update an entity. Only the PropertySet will be updated.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Same as the static Update with this instance as the target.
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void Delete(SwisContext db, Property entityToDelete)
        {
            // Forwards the given instance unchanged to SwisEntity.Delete.
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Bulk deletes an array of entities.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void BulkDelete(SwisContext db, Property[] entitiesToDelete)
        {
            // Passes the whole array in one call rather than looping over Delete.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public void Delete(SwisContext db)
        {
            // Deletes the record that this instance's own state identifies.
            SwisEntity.Delete(db, this);
        }
    }
}

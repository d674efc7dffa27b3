namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using ValteMex.InformationService.Linq;

    /// <summary>
    /// Maps one named metadata value attached to an entity. The string given to EntityAttribute
    /// must match the type name passed to Create below and the prefix used in propertyMapping.
    /// </summary>
    [EntityAttribute("Metadata.EntityMetadata")]
    public class EntityMetadata: ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public EntityMetadata()
        {
            // Maps each CLR property name to its fully qualified service name. A property left out
            // of this map has no service name here, so a new scalar property needs an entry as
            // well as its PropertyAttribute.
            this.propertyMapping = new Dictionary<string, string>() {{ "EntityName", "Metadata.EntityMetadata.EntityName" }, { "Name", "Metadata.EntityMetadata.Name" }, { "Type", "Metadata.EntityMetadata.Type" }, { "Value", "Metadata.EntityMetadata.Value" }};
        }

        private string _EntityName;

        [PropertyAttribute("EntityName")]
        public string EntityName
        {
            set
            {
                // The base SetValue runs before the backing field is written. If SetValue throws,
                // the getter keeps returning the previous value.
                base.SetValue("EntityName", value);
                this._EntityName = value;
            }
            get
            {
                return this._EntityName;
            }
        }

        private string _Name;

        [PropertyAttribute("Name")]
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

        private string _Value;

        [PropertyAttribute("Value")]
        public string Value
        {
            set
            {
                base.SetValue("Value", value);
                this._Value = value;
            }
            get
            {
                return this._Value;
            }
        }

        /// <summary>
        /// This is a plain auto-property. Assigning it does not go through SetValue and adds
        /// nothing to propertyMapping.
        /// </summary>
        [PropertyAttribute("Entity", NavigationProperty = true)]
        public Entity Entity { get; set; }
        /// <summary>
        /// Backing cache for AssociatedEntity. It stays null until GetEntity has run on this
        /// instance.
        /// </summary>
        private List<object> _Entity;
        
        [PropertyAttribute("AssociatedEntity", NavigationPropertyCollection = true)]
        public List<Entity> AssociatedEntity
        {
            get
            {
                // Reads the cache filled by GetEntity and never queries the service itself. Before
                // any GetEntity call it works from a null cache.
                List<Entity> associatedEntity = base.CastCollection<Entity>(this._Entity);
                
                // ToList returns a new list on each read, so adding to or removing from the result
                // leaves the cache unchanged.
                return associatedEntity == null ? null : associatedEntity.ToList();
            }
        }
        
        /// <summary>
        /// Runs the query at once and replaces the cache with the result. An empty result leaves an
        /// empty cache, which differs from the null cache of an instance that has never loaded.
        /// </summary>
        public List<Entity> GetEntity(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // A null or empty Uri cannot identify this record in the filter below, so the method
            // fails before querying.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // ToList runs the query immediately instead of deferring it. Later changes on the
            // service are not reflected until GetEntity is called again.
            List<Entity> entity = ctx.Entity<Entity>().Where(p => p.Metadata.Uri == this.Uri).ToList();
            
            this._Entity = base.CastCollection<Object>(entity);
            
            return entity;
        }

        /// <summary>
        /// Creates an Entity that represents the EntityMetadata
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <param name="entityToCreate">Any or all properties to create on the EntityMetadata</param>
        /// <returns>New instance of an EntityMetadata</returns>
        public static EntityMetadata Create(SwisContext db, EntityMetadata entityToCreate)
        {
            // The entity type string must stay identical to the EntityAttribute value on this
            // class.
            return SwisEntity.Create<EntityMetadata>(db, "Metadata.EntityMetadata", entityToCreate);
        }

        /// <summary>
        /// Creates an Entity that represents the EntityMetadata
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>New instance of an EntityMetadata</returns>
        public EntityMetadata Create(SwisContext db)
        {
            return SwisEntity.Create<EntityMetadata>(db, "Metadata.EntityMetadata", this);
        }
        
        /// <summary>
        /// Reads a specific entity instance
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>Instance of this entity</returns>
        public static EntityMetadata Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<EntityMetadata>(db, Uri);
        }

        /// <summary>
        /// Reads a specific entity instance
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>Instance of this entity</returns>
        public EntityMetadata Read(SwisContext db)
        {
            // Uses the Uri already held by this instance. Unlike GetEntity, this method has no
            // guard for a null or empty Uri.
            return SwisEntity.Read<EntityMetadata>(db, this.Uri);
        }

        /// <summary>
        /// Update an entity. Only the PropertySet will be updated.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void Update(SwisContext db, EntityMetadata entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet, the default, is passed through unchanged to SwisEntity.Update.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update an entity. Only the PropertySet will be updated.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void Delete(SwisContext db, EntityMetadata entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Bulk deletes an array of entities.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void BulkDelete(SwisContext db, EntityMetadata[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Deletes an entity.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

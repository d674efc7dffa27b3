namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using ValteMex.InformationService.Linq;

    /// <summary>
    /// Maps one named metadata value attached to a property of an entity. It links back to that
    /// Property.
    /// </summary>
    [EntityAttribute("Metadata.PropertyMetadata")]
    public class PropertyMetadata: ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public PropertyMetadata()
        {
            // Maps each property name to its qualified service name. Any new scalar property needs
            // an entry here as well as a PropertyAttribute.
            this.propertyMapping = new Dictionary<string, string>() {{ "EntityName", "Metadata.PropertyMetadata.EntityName" }, { "Name", "Metadata.PropertyMetadata.Name" }, { "PropertyName", "Metadata.PropertyMetadata.PropertyName" }, { "Type", "Metadata.PropertyMetadata.Type" }, { "Value", "Metadata.PropertyMetadata.Value" }};
        }

        private string _EntityName;

        [PropertyAttribute("EntityName")]
        public string EntityName
        {
            set
            {
                // The base SetValue runs before the backing field is written. If it throws, the
                // old value is kept.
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

        private string _PropertyName;

        [PropertyAttribute("PropertyName")]
        public string PropertyName
        {
            set
            {
                base.SetValue("PropertyName", value);
                this._PropertyName = value;
            }
            get
            {
                return this._PropertyName;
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
        /// Plain auto-property. It is not filled by GetProperty and does not go through SetValue.
        /// </summary>
        [PropertyAttribute("Property", NavigationProperty = true)]
        public Property Property { get; set; }
        /// <summary>
        /// Cache for AssociatedProperty. It is null until GetProperty runs.
        /// </summary>
        private List<object> _Property;
        
        [PropertyAttribute("AssociatedProperty", NavigationPropertyCollection = true)]
        public List<Property> AssociatedProperty
        {
            get
            {
                List<Property> associatedProperty = base.CastCollection<Property>(this._Property);
                
                // Returns a new list on each read. Before GetProperty has run, it works from a
                // null cache.
                return associatedProperty == null ? null : associatedProperty.ToList();
            }
        }
        
        /// <summary>
        /// Requires a non-null context and a non-empty Uri. Runs the query immediately and replaces
        /// the cache. An empty result gives an empty cache, not a null one.
        /// </summary>
        public List<Property> GetProperty(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // Matches properties whose Metadata navigation Uri equals this record's Uri.
            List<Property> property = ctx.Entity<Property>().Where(p => p.Metadata.Uri == this.Uri).ToList();
            
            this._Property = base.CastCollection<Object>(property);
            
            return property;
        }

        /// <summary>
        /// Creates an Entity that represents the PropertyMetadata
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <param name="entityToCreate">Any or all properties to create on the PropertyMetadata</param>
        /// <returns>New instance of an PropertyMetadata</returns>
        public static PropertyMetadata Create(SwisContext db, PropertyMetadata entityToCreate)
        {
            // The type string must match the EntityAttribute value on this class.
            return SwisEntity.Create<PropertyMetadata>(db, "Metadata.PropertyMetadata", entityToCreate);
        }

        /// <summary>
        /// Creates an Entity that represents the PropertyMetadata
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>New instance of an PropertyMetadata</returns>
        public PropertyMetadata Create(SwisContext db)
        {
            return SwisEntity.Create<PropertyMetadata>(db, "Metadata.PropertyMetadata", this);
        }
        
        /// <summary>
        /// Reads a specific entity instance
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>Instance of this entity</returns>
        public static PropertyMetadata Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<PropertyMetadata>(db, Uri);
        }

        /// <summary>
        /// Reads a specific entity instance
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        /// <returns>Instance of this entity</returns>
        public PropertyMetadata Read(SwisContext db)
        {
            // Reads by this instance's Uri with no guard for a null or empty Uri.
            return SwisEntity.Read<PropertyMetadata>(db, this.Uri);
        }

        /// <summary>
        /// Update an entity. Only the PropertySet will be updated.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void Update(SwisContext db, PropertyMetadata entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet, the default, is passed through unchanged.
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
        public static void Delete(SwisContext db, PropertyMetadata entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Bulk deletes an array of entities.
        /// </summary>
        /// <param name="db">The context for the Information Service (SWIS).</param>
        public static void BulkDelete(SwisContext db, PropertyMetadata[] entitiesToDelete)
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

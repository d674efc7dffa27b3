using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Metadata
{
    /// <summary>
    /// Schema entity "Metadata.RelationshipMetadata". The entity name in this attribute is repeated
    /// as a string literal in both Create overloads.
    /// </summary>
    [Entity("Metadata.RelationshipMetadata")]
    public class RelationshipMetadata : System.Entity, ISwisEntity
    {
        #region Constructors


        /// <summary>
        /// Maps short names to schema names, for example "Value" to
        /// "Metadata.RelationshipMetadata.Value". No property is marked as key here, so identity
        /// rests on Uri.
        /// </summary>
        public RelationshipMetadata() : base()
        {
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"Name", "Metadata.RelationshipMetadata.Name"},
                {"RelationshipName", "Metadata.RelationshipMetadata.RelationshipName"},
                {"Type", "Metadata.RelationshipMetadata.Type"},
                {"Value", "Metadata.RelationshipMetadata.Value"}
            };
        }
        #endregion Constructors

        #region Properties

        [Property("Name")]
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // SetValue is called while the field still holds the old value, so change tracking
                // can see both the old and the new value. Keep this order.
                SetValue("Name", value);
                _Name = value;
            }
        }

        [Property("RelationshipName")]
        public String RelationshipName
        {
            get
            {
                return _RelationshipName;
            }
            set
            {
                SetValue("RelationshipName", value);
                _RelationshipName = value;
            }
        }

        [Property("Type")]
        public String Type
        {
            get
            {
                return _Type;
            }
            set
            {
                SetValue("Type", value);
                _Type = value;
            }
        }

        [Property("Value")]
        public String Value
        {
            get
            {
                return _Value;
            }
            set
            {
                SetValue("Value", value);
                _Value = value;
            }
        }

        #endregion Properties

        #region Fields
        private String _Name;
        private String _RelationshipName;
        private String _Type;
        private String _Value;
        /// <summary>
        /// Stays null until GetRelationship has been called, so AssociatedRelationship returns null
        /// before that.
        /// </summary>
        private List<object> _Relationship = null;

        #endregion Fields

        #region Navigation properties

        /// <summary>
        /// Navigation property for getter/setter properties
        /// </summary>
        [Property("Relationship", NavigationProperty = true)]
        public Relationship Relationship
        {
            // Setting this auto-property is not tracked through SetValue.
            get;
            set;
        }

        /// <summary>
        /// Navigation property for get-only properties
        /// </summary>
        [Property("AssociatedRelationship", NavigationPropertyCollection = true)]
        public List<Relationship> AssociatedRelationship
        {
            get
            {
                // Copies the cache on each read, so edits to the returned list never reach the
                // cache.
                var val = CastCollection<Relationship>(_Relationship);
                return val == null ? null : val.ToList();
            }
        }

        /// <summary>
        /// Getter for get-only associated properties
        /// </summary>
        /// <param name="ctx">SwisContext</param>
        /// <returns>Collection of the associated object</returns>
        public List<Relationship> GetRelationship(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            // Fails before querying when there is no context or this entity has no Uri yet, for
            // example before Create.
            if (ctx == null) throw new ArgumentNullException("ctx");
            if (String.IsNullOrEmpty(this.Uri)) throw new ArgumentNullException("Uri");
            // Runs immediately and caches relationships whose Metadata navigation matches this
            // Uri. If nothing matches, the result is an empty list, not null.
            var temp = (from p in ctx.Entity<Relationship>() where p.Metadata.Uri == Uri select p).ToList();
            _Relationship = CastCollection<object >(temp);
            return temp;
        }
        #endregion Navigation properties

        #region Methods

        /// <summary>
        /// Creates and saves the model, returns the saved model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToCreate">entity to be create</param>
        public static RelationshipMetadata Create(SwisContext db, RelationshipMetadata entityToCreate)
        {
            // The type string must match the Entity attribute value for the service to create the
            // right kind of record.
            return SwisEntity.Create<RelationshipMetadata>(db, "Metadata.RelationshipMetadata", entityToCreate);
        }

        /// <summary>
        /// Creates and saves the model, returns the saved model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <returns>model</returns>
        public RelationshipMetadata Create(SwisContext db)
        {
            return SwisEntity.Create<RelationshipMetadata>(db, "Metadata.RelationshipMetadata", this);
        }

        /// <summary>
        /// Returns the model defined by Uri
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="Uri">string uri of the model to retrieve</param>
        /// <returns>model defined the by the passed Uri</returns>
        public static RelationshipMetadata Read(SwisContext db, string Uri)
        {
            // The Uri parameter hides the inherited property, so the passed value is the one used.
            return SwisEntity.Read<RelationshipMetadata>(db, Uri);
        }

        /// <summary>
        /// Returns the model defined by this.Uri
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <returns>model defined the by this.Uri</returns>
        public RelationshipMetadata Read(SwisContext db)
        {
            // Returns a separately loaded model and leaves this instance unchanged.
            return SwisEntity.Read<RelationshipMetadata>(db, Uri);
        }

        /// <summary>
        /// Updates the given model for all properties, or the properties included in <paramref name="propertySet"/>
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToUpdate">entity to update</param>
        /// <param name="propertySet">propertySet to use in the update</param>
        public static void Update(SwisContext db, RelationshipMetadata entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet sends all properties. A non-null set limits the update to those
            // names.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates a model for all properties or the properties included in <paramref name="propertySet"/>
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="propertySet">propertySet to use in the update</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Deletes the model
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entityToDelete">entity to delete</param>
        public static void Delete(SwisContext db, RelationshipMetadata entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Deletes all the models in <paramref name="entitiesToDelete"/> array
        /// </summary>
        /// <param name="db">swis context to us</param>
        /// <param name="entitiesToDelete">entities to delete</param>
        public static void BulkDelete(SwisContext db, RelationshipMetadata[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Deletes this.model
        /// </summary>
        /// <param name="db">swis context to us</param>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion Methods
    }
}

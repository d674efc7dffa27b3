using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<CustomPropertiesEntity> Map
    /// </summary>
    [EntityAttribute("System.CustomPropertiesEntity")]
    public class CustomPropertiesEntity : ExtensionEntity
    {
        /// <summary>
        /// SwisEntityMapper<CustomPropertiesEntity> Map.ctor
        /// </summary>
        public CustomPropertiesEntity() 
        {
            // Empty mapping that replaces the base constructors' assignment. This type adds no
            // properties of its own.
            propertyMapping = new Dictionary<string, string> {
            };
        }
        #region methods

        /// <summary>
        /// SwisEntity.Create<CustomPropertiesEntity> ondemand method
        /// Create a new CustomPropertiesEntity and return a reference to the created entity
        /// </summary>
        public static CustomPropertiesEntity Create(SwisContext db, CustomPropertiesEntity entityToCreate)
        {
            // Passes "System.CustomPropertiesEntity", which must match the EntityAttribute on this
            // class.
            return SwisEntity.Create<CustomPropertiesEntity>(db, "System.CustomPropertiesEntity", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<CustomPropertiesEntity> method
        /// Create a new CustomPropertiesEntity and return a reference to the created entity
        /// </summary>
        public CustomPropertiesEntity Create(SwisContext db)
        {
            // Uses this instance as the source of values for the create.
            return SwisEntity.Create<CustomPropertiesEntity>(db, "System.CustomPropertiesEntity", this);
        }
        /// <summary>
        /// SwisEntity.Read<CustomPropertiesEntity> ondemand method
        /// Reads a CustomPropertiesEntity and returns it as a SwisEntityMapper.System.CustomPropertiesEntity mapped object.
        /// </summary>
        public static CustomPropertiesEntity Read(SwisContext db, string Uri)
        {
            // The Uri parameter shadows the inherited property. The caller's value is what is
            // read.
            return SwisEntity.Read<CustomPropertiesEntity>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<CustomPropertiesEntity> method
        /// Reads a CustomPropertiesEntity and returns it as a SwisEntityMapper.System.CustomPropertiesEntity mapped object.
        /// </summary>
        public CustomPropertiesEntity Read(SwisContext db)
        {
            // Reads using the inherited Uri property and returns the result, without filling in
            // this instance.
            return SwisEntity.Read<CustomPropertiesEntity>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<CustomPropertiesEntity> ondemand method
        /// Updates a CustomPropertiesEntity with values from a given object
        /// </summary>
        public static void Update(SwisContext db, CustomPropertiesEntity entityToUpdate, string[] propertySet = null)
        {
            // propertySet defaults to null and is forwarded unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<CustomPropertiesEntity> method
        /// Updates a CustomPropertiesEntity with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Updates from this instance's current values.
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<CustomPropertiesEntity> ondemand method
        /// Deletes a CustomPropertiesEntity with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, CustomPropertiesEntity entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<CustomPropertiesEntity> ondemand method
        /// Deletes multiple CustomPropertiesEntity with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, CustomPropertiesEntity[] entitiesToDelete)
        {
            // The array goes to the service in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<CustomPropertiesEntity> method
        /// Deletes a CustomPropertiesEntity with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            // Deletes the record described by this instance.
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}

using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<ExtensionEntity> Map
    /// </summary>
    [EntityAttribute("System.ExtensionEntity")]
    public class ExtensionEntity : Entity
    {
        /// <summary>
        /// SwisEntityMapper<ExtensionEntity> Map.ctor
        /// </summary>
        public ExtensionEntity() 
        {
            // Empty mapping that replaces Entity's. CustomPropertiesEntity derives from this class
            // and assigns its own mapping afterwards.
            propertyMapping = new Dictionary<string, string> {
            };
        }
        #region methods

        /// <summary>
        /// SwisEntity.Create<ExtensionEntity> ondemand method
        /// Create a new ExtensionEntity and return a reference to the created entity
        /// </summary>
        public static ExtensionEntity Create(SwisContext db, ExtensionEntity entityToCreate)
        {
            // "System.ExtensionEntity" must stay equal to the EntityAttribute value.
            return SwisEntity.Create<ExtensionEntity>(db, "System.ExtensionEntity", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<ExtensionEntity> method
        /// Create a new ExtensionEntity and return a reference to the created entity
        /// </summary>
        public ExtensionEntity Create(SwisContext db)
        {
            // Creates the record from this instance's values.
            return SwisEntity.Create<ExtensionEntity>(db, "System.ExtensionEntity", this);
        }
        /// <summary>
        /// SwisEntity.Read<ExtensionEntity> ondemand method
        /// Reads a ExtensionEntity and returns it as a SwisEntityMapper.System.ExtensionEntity mapped object.
        /// </summary>
        public static ExtensionEntity Read(SwisContext db, string Uri)
        {
            // The Uri parameter shadows the inherited property.
            return SwisEntity.Read<ExtensionEntity>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<ExtensionEntity> method
        /// Reads a ExtensionEntity and returns it as a SwisEntityMapper.System.ExtensionEntity mapped object.
        /// </summary>
        public ExtensionEntity Read(SwisContext db)
        {
            // Reads by this instance's Uri and returns the result separately.
            return SwisEntity.Read<ExtensionEntity>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<ExtensionEntity> ondemand method
        /// Updates a ExtensionEntity with values from a given object
        /// </summary>
        public static void Update(SwisContext db, ExtensionEntity entityToUpdate, string[] propertySet = null)
        {
            // propertySet defaults to null and is forwarded unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<ExtensionEntity> method
        /// Updates a ExtensionEntity with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<ExtensionEntity> ondemand method
        /// Deletes a ExtensionEntity with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, ExtensionEntity entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<ExtensionEntity> ondemand method
        /// Deletes multiple ExtensionEntity with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, ExtensionEntity[] entitiesToDelete)
        {
            // One call for the whole array.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<ExtensionEntity> method
        /// Deletes a ExtensionEntity with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            // Deletes the record this instance describes.
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}

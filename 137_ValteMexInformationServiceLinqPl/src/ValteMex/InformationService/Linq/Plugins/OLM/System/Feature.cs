using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<Feature> Map
    /// </summary>
    [EntityAttribute("System.Feature")]
    public class Feature : Entity
    {
        /// <summary>
        /// SwisEntityMapper<Feature> Map.ctor
        /// </summary>
        public Feature() 
        {
            // Empty mapping. NativeFeature's constructor runs after this one and sets its own
            // mapping.
            propertyMapping = new Dictionary<string, string> {
            };
        }

        #region properies
        /// <summary>
        /// Key = true makes Name the identifying field. NativeFeature declares its own Name, which
        /// hides this one.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.Feature.Name Field Name
        /// </summary>
        [PropertyAttribute("Name", Key = true)]
        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                // Reports the value through SetValue before storing it in Feature's own backing
                // field.
                SetValue("Name", value);
                _Name = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// SwisEntity.Create<Feature> ondemand method
        /// Create a new Feature and return a reference to the created entity
        /// </summary>
        public static Feature Create(SwisContext db, Feature entityToCreate)
        {
            // The type name must match the EntityAttribute "System.Feature".
            return SwisEntity.Create<Feature>(db, "System.Feature", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<Feature> method
        /// Create a new Feature and return a reference to the created entity
        /// </summary>
        public Feature Create(SwisContext db)
        {
            // Creates the record from this instance's values.
            return SwisEntity.Create<Feature>(db, "System.Feature", this);
        }
        /// <summary>
        /// SwisEntity.Read<Feature> ondemand method
        /// Reads a Feature and returns it as a SwisEntityMapper.System.Feature mapped object.
        /// </summary>
        public static Feature Read(SwisContext db, string Uri)
        {
            // The Uri parameter shadows the inherited property.
            return SwisEntity.Read<Feature>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<Feature> method
        /// Reads a Feature and returns it as a SwisEntityMapper.System.Feature mapped object.
        /// </summary>
        public Feature Read(SwisContext db)
        {
            // Returns a newly read object and leaves this instance untouched.
            return SwisEntity.Read<Feature>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<Feature> ondemand method
        /// Updates a Feature with values from a given object
        /// </summary>
        public static void Update(SwisContext db, Feature entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is forwarded.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<Feature> method
        /// Updates a Feature with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<Feature> ondemand method
        /// Deletes a Feature with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, Feature entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<Feature> ondemand method
        /// Deletes multiple Feature with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, Feature[] entitiesToDelete)
        {
            // Deletes the array in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<Feature> method
        /// Deletes a Feature with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}

using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<NativeFeature> Map
    /// </summary>
    [EntityAttribute("System.NativeFeature")]
    public class NativeFeature : Feature
    {
        /// <summary>
        /// SwisEntityMapper<NativeFeature> Map.ctor
        /// </summary>
        public NativeFeature() 
        {
            // Maps Name to "System.NativeFeature.Name", replacing the empty mapping set by
            // Feature's constructor.
            propertyMapping = new Dictionary<string, string> {{"Name", "System.NativeFeature.Name"}
            };
        }

        #region properies
        /// <summary>
        /// This Name hides Feature.Name and has its own backing field. Assigning through a
        /// Feature-typed reference writes Feature's field, and assigning through NativeFeature
        /// writes this one.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.NativeFeature.Name Field Name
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
                // Calls SetValue with the same "Name" key that Feature's setter uses.
                SetValue("Name", value);
                _Name = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// SwisEntity.Create<NativeFeature> ondemand method
        /// Create a new NativeFeature and return a reference to the created entity
        /// </summary>
        public static NativeFeature Create(SwisContext db, NativeFeature entityToCreate)
        {
            // The type name must match the EntityAttribute "System.NativeFeature".
            return SwisEntity.Create<NativeFeature>(db, "System.NativeFeature", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<NativeFeature> method
        /// Create a new NativeFeature and return a reference to the created entity
        /// </summary>
        public NativeFeature Create(SwisContext db)
        {
            // Creates the record from this instance's values.
            return SwisEntity.Create<NativeFeature>(db, "System.NativeFeature", this);
        }
        /// <summary>
        /// SwisEntity.Read<NativeFeature> ondemand method
        /// Reads a NativeFeature and returns it as a SwisEntityMapper.System.NativeFeature mapped object.
        /// </summary>
        public static NativeFeature Read(SwisContext db, string Uri)
        {
            // The Uri parameter shadows the inherited property.
            return SwisEntity.Read<NativeFeature>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<NativeFeature> method
        /// Reads a NativeFeature and returns it as a SwisEntityMapper.System.NativeFeature mapped object.
        /// </summary>
        public NativeFeature Read(SwisContext db)
        {
            // Reads by this instance's Uri and returns the result without changing this instance.
            return SwisEntity.Read<NativeFeature>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<NativeFeature> ondemand method
        /// Updates a NativeFeature with values from a given object
        /// </summary>
        public static void Update(SwisContext db, NativeFeature entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is forwarded as is.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<NativeFeature> method
        /// Updates a NativeFeature with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<NativeFeature> ondemand method
        /// Deletes a NativeFeature with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, NativeFeature entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<NativeFeature> ondemand method
        /// Deletes multiple NativeFeature with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, NativeFeature[] entitiesToDelete)
        {
            // Passes the array in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<NativeFeature> method
        /// Deletes a NativeFeature with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            // Deletes the record described by this instance.
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}

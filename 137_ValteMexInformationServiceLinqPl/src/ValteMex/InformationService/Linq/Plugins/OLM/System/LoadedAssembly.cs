using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<LoadedAssembly> Map
    /// </summary>
    [EntityAttribute("System.LoadedAssembly")]
    public class LoadedAssembly : Entity
    {
        /// <summary>
        /// SwisEntityMapper<LoadedAssembly> Map.ctor
        /// </summary>
        public LoadedAssembly() 
        {
            // Maps Name, Path and Version to "System.LoadedAssembly." fields, overriding Entity's
            // empty mapping.
            propertyMapping = new Dictionary<string, string> {{"Name", "System.LoadedAssembly.Name"},
            {"Path", "System.LoadedAssembly.Path"},
            {"Version", "System.LoadedAssembly.Version"}
            };
        }

        #region properies
        /// <summary>
        /// Key = true makes Name the identifying field of a loaded assembly.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.LoadedAssembly.Name Field Name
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
                SetValue("Name", value);
                _Name = value;
            }
        }

        private string _Path;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.LoadedAssembly.Path Field Path
        /// </summary>
        [PropertyAttribute("Path")]
        public string Path
        {
            get
            {
                return _Path;
            }

            set
            {
                SetValue("Path", value);
                _Path = value;
            }
        }

        /// <summary>
        /// Version is held as a string exactly as received, and is not parsed.
        /// </summary>
        private string _Version;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.LoadedAssembly.Version Field Version
        /// </summary>
        [PropertyAttribute("Version")]
        public string Version
        {
            get
            {
                return _Version;
            }

            set
            {
                // The SetValue key must equal the attribute and mapping key "Version".
                SetValue("Version", value);
                _Version = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// SwisEntity.Create<LoadedAssembly> ondemand method
        /// Create a new LoadedAssembly and return a reference to the created entity
        /// </summary>
        public static LoadedAssembly Create(SwisContext db, LoadedAssembly entityToCreate)
        {
            // The type name must match the EntityAttribute on this class.
            return SwisEntity.Create<LoadedAssembly>(db, "System.LoadedAssembly", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<LoadedAssembly> method
        /// Create a new LoadedAssembly and return a reference to the created entity
        /// </summary>
        public LoadedAssembly Create(SwisContext db)
        {
            // Creates the record from this instance's values.
            return SwisEntity.Create<LoadedAssembly>(db, "System.LoadedAssembly", this);
        }
        /// <summary>
        /// SwisEntity.Read<LoadedAssembly> ondemand method
        /// Reads a LoadedAssembly and returns it as a SwisEntityMapper.System.LoadedAssembly mapped object.
        /// </summary>
        public static LoadedAssembly Read(SwisContext db, string Uri)
        {
            // The Uri parameter shadows the inherited Uri property.
            return SwisEntity.Read<LoadedAssembly>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<LoadedAssembly> method
        /// Reads a LoadedAssembly and returns it as a SwisEntityMapper.System.LoadedAssembly mapped object.
        /// </summary>
        public LoadedAssembly Read(SwisContext db)
        {
            // Reads by this instance's Uri and returns the result. This instance is not filled in.
            return SwisEntity.Read<LoadedAssembly>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<LoadedAssembly> ondemand method
        /// Updates a LoadedAssembly with values from a given object
        /// </summary>
        public static void Update(SwisContext db, LoadedAssembly entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is the default and is passed through.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<LoadedAssembly> method
        /// Updates a LoadedAssembly with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<LoadedAssembly> ondemand method
        /// Deletes a LoadedAssembly with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, LoadedAssembly entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<LoadedAssembly> ondemand method
        /// Deletes multiple LoadedAssembly with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, LoadedAssembly[] entitiesToDelete)
        {
            // Passes the whole array in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<LoadedAssembly> method
        /// Deletes a LoadedAssembly with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            // Deletes the record described by this instance.
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}

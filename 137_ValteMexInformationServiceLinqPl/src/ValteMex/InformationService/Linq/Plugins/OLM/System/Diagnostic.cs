using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<Diagnostic> Map
    /// </summary>
    [EntityAttribute("System.Diagnostic")]
    public class Diagnostic : Entity
    {
        /// <summary>
        /// SwisEntityMapper<Diagnostic> Map.ctor
        /// </summary>
        public Diagnostic() 
        {
            // Maps Name and Value to their "System.Diagnostic." fields. This assignment overrides
            // the empty mapping that Entity's constructor set first.
            propertyMapping = new Dictionary<string, string> {{"Name", "System.Diagnostic.Name"},
            {"Value", "System.Diagnostic.Value"}
            };
        }

        #region properies
        /// <summary>
        /// Key = true makes Name the identifying field of a Diagnostic.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.Diagnostic.Name Field Name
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

        /// <summary>
        /// Value is held as a string whatever the diagnostic reports.
        /// </summary>
        private string _Value;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.Diagnostic.Value Field Value
        /// </summary>
        [PropertyAttribute("Value")]
        public string Value
        {
            get
            {
                return _Value;
            }

            set
            {
                // The SetValue key "Value" must stay equal to the attribute and mapping key.
                SetValue("Value", value);
                _Value = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// SwisEntity.Create<Diagnostic> ondemand method
        /// Create a new Diagnostic and return a reference to the created entity
        /// </summary>
        public static Diagnostic Create(SwisContext db, Diagnostic entityToCreate)
        {
            // The type name must match the EntityAttribute "System.Diagnostic".
            return SwisEntity.Create<Diagnostic>(db, "System.Diagnostic", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<Diagnostic> method
        /// Create a new Diagnostic and return a reference to the created entity
        /// </summary>
        public Diagnostic Create(SwisContext db)
        {
            // Creates the record from this instance's values.
            return SwisEntity.Create<Diagnostic>(db, "System.Diagnostic", this);
        }
        /// <summary>
        /// SwisEntity.Read<Diagnostic> ondemand method
        /// Reads a Diagnostic and returns it as a SwisEntityMapper.System.Diagnostic mapped object.
        /// </summary>
        public static Diagnostic Read(SwisContext db, string Uri)
        {
            // The Uri parameter shadows the inherited Uri property.
            return SwisEntity.Read<Diagnostic>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<Diagnostic> method
        /// Reads a Diagnostic and returns it as a SwisEntityMapper.System.Diagnostic mapped object.
        /// </summary>
        public Diagnostic Read(SwisContext db)
        {
            // Reads by this instance's Uri and returns a separate result. This instance is left
            // unchanged.
            return SwisEntity.Read<Diagnostic>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<Diagnostic> ondemand method
        /// Updates a Diagnostic with values from a given object
        /// </summary>
        public static void Update(SwisContext db, Diagnostic entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is forwarded unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<Diagnostic> method
        /// Updates a Diagnostic with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<Diagnostic> ondemand method
        /// Deletes a Diagnostic with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, Diagnostic entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<Diagnostic> ondemand method
        /// Deletes multiple Diagnostic with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, Diagnostic[] entitiesToDelete)
        {
            // The array is deleted through one BulkDelete call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<Diagnostic> method
        /// Deletes a Diagnostic with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            // Deletes the record this instance describes.
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}

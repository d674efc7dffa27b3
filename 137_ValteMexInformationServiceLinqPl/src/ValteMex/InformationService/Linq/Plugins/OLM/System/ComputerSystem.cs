using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<ComputerSystem> Map
    /// </summary>
    [EntityAttribute("System.ComputerSystem")]
    public class ComputerSystem : ManagedEntity
    {
        /// <summary>
        /// SwisEntityMapper<ComputerSystem> Map.ctor
        /// </summary>
        public ComputerSystem() 
        {
            // This mapping is empty and replaces the one assigned by the base constructors.
            // Properties declared here get no "System.ComputerSystem." prefixed entry.
            propertyMapping = new Dictionary<string, string> {
            };
        }

        #region properies
        /// <summary>
        /// ComputerSystem inherits the ManagedEntity and Entity properties as well as the ones
        /// declared here.
        /// </summary>
        private string _FQDN;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ComputerSystem.FQDN Field FQDN
        /// </summary>
        [PropertyAttribute("FQDN")]
        public string FQDN
        {
            get
            {
                return _FQDN;
            }

            set
            {
                SetValue("FQDN", value);
                _FQDN = value;
            }
        }

        private string _IPAddress;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ComputerSystem.IPAddress Field IPAddress
        /// </summary>
        [PropertyAttribute("IPAddress")]
        public string IPAddress
        {
            get
            {
                return _IPAddress;
            }

            set
            {
                SetValue("IPAddress", value);
                _IPAddress = value;
            }
        }

        /// <summary>
        /// Key = true marks Name as the identifying field of a ComputerSystem.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ComputerSystem.Name Field Name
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
                // Reports the new key value through SetValue before storing it, like every other
                // setter.
                SetValue("Name", value);
                _Name = value;
            }
        }

        private string _NameFormat;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.ComputerSystem.NameFormat Field NameFormat
        /// </summary>
        [PropertyAttribute("NameFormat")]
        public string NameFormat
        {
            get
            {
                return _NameFormat;
            }

            set
            {
                SetValue("NameFormat", value);
                _NameFormat = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// SwisEntity.Create<ComputerSystem> ondemand method
        /// Create a new ComputerSystem and return a reference to the created entity
        /// </summary>
        public static ComputerSystem Create(SwisContext db, ComputerSystem entityToCreate)
        {
            // The type name must stay equal to the EntityAttribute value "System.ComputerSystem".
            return SwisEntity.Create<ComputerSystem>(db, "System.ComputerSystem", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<ComputerSystem> method
        /// Create a new ComputerSystem and return a reference to the created entity
        /// </summary>
        public ComputerSystem Create(SwisContext db)
        {
            // Creates a record from this instance's values, and returns the reference produced by
            // the create call.
            return SwisEntity.Create<ComputerSystem>(db, "System.ComputerSystem", this);
        }
        /// <summary>
        /// SwisEntity.Read<ComputerSystem> ondemand method
        /// Reads a ComputerSystem and returns it as a SwisEntityMapper.System.ComputerSystem mapped object.
        /// </summary>
        public static ComputerSystem Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ComputerSystem>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<ComputerSystem> method
        /// Reads a ComputerSystem and returns it as a SwisEntityMapper.System.ComputerSystem mapped object.
        /// </summary>
        public ComputerSystem Read(SwisContext db)
        {
            // Reads by this instance's inherited Uri. The result is a returned object; this
            // instance is not modified.
            return SwisEntity.Read<ComputerSystem>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<ComputerSystem> ondemand method
        /// Updates a ComputerSystem with values from a given object
        /// </summary>
        public static void Update(SwisContext db, ComputerSystem entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is forwarded as is.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<ComputerSystem> method
        /// Updates a ComputerSystem with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<ComputerSystem> ondemand method
        /// Deletes a ComputerSystem with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, ComputerSystem entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<ComputerSystem> ondemand method
        /// Deletes multiple ComputerSystem with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, ComputerSystem[] entitiesToDelete)
        {
            // Passes the entire array in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<ComputerSystem> method
        /// Deletes a ComputerSystem with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}

using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Client-side view of Orion.InstalledModule, the installed modules and their license state.
    /// </summary>
    [EntityAttribute("Orion.InstalledModule")]
    public class InstalledModule : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        /// <summary>
        /// Unlike the dbo-backed entities, these keys map to Orion.InstalledModule names.
        /// DisplayName is in the mapping but has no property in this class. Family has a property
        /// but no mapping entry.
        /// </summary>
        public InstalledModule()
        {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { { "DaysRemaining", "Orion.InstalledModule.DaysRemaining" }, { "DisplayName", "Orion.InstalledModule.DisplayName" }, { "Expiration", "Orion.InstalledModule.Expiration" }, { "IsEval", "Orion.InstalledModule.IsEval" }, { "IsExpired", "Orion.InstalledModule.IsExpired" }, { "IsRC", "Orion.InstalledModule.IsRC" }, { "IsScalable", "Orion.InstalledModule.IsScalable" }, { "IsSubscription", "Orion.InstalledModule.IsSubscription" }, { "LicenseName", "Orion.InstalledModule.LicenseName" }, { "MaintenanceExpiration", "Orion.InstalledModule.MaintenanceExpiration" }, { "Name", "Orion.InstalledModule.Name" }, { "Version", "Orion.InstalledModule.Version" } };
        }

        /// <summary>
        /// DaysRemaining is a nullable int read from the service. This class does not derive it
        /// from Expiration.
        /// </summary>
        private int? _DaysRemaining;
        [PropertyAttribute("DaysRemaining")]
        public int? DaysRemaining
        {
            get { return _DaysRemaining; }
            set
            {
                // Each setter here calls SetValue with the property's name and then stores the
                // field that the getter returns. Keep the attribute, SetValue and mapping strings
                // the same.
                this.SetValue("DaysRemaining", value);;
                _DaysRemaining = value;
            }
        }
        /// <summary>
        /// Nullable: null means the service gave no date.
        /// </summary>
        private global::System.DateTime? _Expiration;
        [PropertyAttribute("Expiration")]
        public global::System.DateTime? Expiration
        {
            get { return _Expiration; }
            set
            {
                this.SetValue("Expiration", value);;
                _Expiration = value;
            }
        }
        /// <summary>
        /// Family has a PropertyAttribute, but no entry in the propertyMapping built in the
        /// constructor.
        /// </summary>
        private string _Family;
        [PropertyAttribute("Family")]
        public string Family
        {
            get { return _Family; }
            set
            {
                this.SetValue("Family", value);;
                _Family = value;
            }
        }
        /// <summary>
        /// The Is* flags are all nullable, so null (unknown) is kept apart from false.
        /// </summary>
        private bool? _IsEval;
        [PropertyAttribute("IsEval")]
        public bool? IsEval
        {
            get { return _IsEval; }
            set
            {
                this.SetValue("IsEval", value);;
                _IsEval = value;
            }
        }
        /// <summary>
        /// IsExpired is a separate stored flag. It is not computed here from Expiration or
        /// DaysRemaining.
        /// </summary>
        private bool? _IsExpired;
        [PropertyAttribute("IsExpired")]
        public bool? IsExpired
        {
            get { return _IsExpired; }
            set
            {
                this.SetValue("IsExpired", value);;
                _IsExpired = value;
            }
        }
        private bool? _IsRC;
        [PropertyAttribute("IsRC")]
        public bool? IsRC
        {
            get { return _IsRC; }
            set
            {
                this.SetValue("IsRC", value);;
                _IsRC = value;
            }
        }
        private bool? _IsScalable;
        [PropertyAttribute("IsScalable")]
        public bool? IsScalable
        {
            get { return _IsScalable; }
            set
            {
                this.SetValue("IsScalable", value);;
                _IsScalable = value;
            }
        }
        private bool? _IsSubscription;
        [PropertyAttribute("IsSubscription")]
        public bool? IsSubscription
        {
            get { return _IsSubscription; }
            set
            {
                this.SetValue("IsSubscription", value);;
                _IsSubscription = value;
            }
        }
        private string _LicenseName;
        [PropertyAttribute("LicenseName")]
        public string LicenseName
        {
            get { return _LicenseName; }
            set
            {
                this.SetValue("LicenseName", value);;
                _LicenseName = value;
            }
        }
        /// <summary>
        /// MaintenanceExpiration is a separate date from Expiration. Each is set and sent on its
        /// own.
        /// </summary>
        private global::System.DateTime? _MaintenanceExpiration;
        [PropertyAttribute("MaintenanceExpiration")]
        public global::System.DateTime? MaintenanceExpiration
        {
            get { return _MaintenanceExpiration; }
            set
            {
                this.SetValue("MaintenanceExpiration", value);;
                _MaintenanceExpiration = value;
            }
        }
        private string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get { return _Name; }
            set
            {
                this.SetValue("Name", value);;
                _Name = value;
            }
        }
        /// <summary>
        /// Version is held as a string, so compare it as text. Without parsing, "10.0" sorts before
        /// "9.0" in an ordinal comparison.
        /// </summary>
        private string _Version;
        [PropertyAttribute("Version")]
        public string Version
        {
            get { return _Version; }
            set
            {
                this.SetValue("Version", value);;
                _Version = value;
            }
        }
        /// <summary>
        ///  Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToCreate"> instance to insert into the Information Service.</param>
        /// <returns>A InstalledModule instance created by the Information Service with server-initialized properties set.</returns>
        public static InstalledModule Create(ValteMex.InformationService.Linq.SwisContext db, InstalledModule entityToCreate)
        {
            // The entity name must match the EntityAttribute on this class.
            return SwisEntity.Create<InstalledModule>(db, "Orion.InstalledModule", entityToCreate);
        }
        /// <summary>
        /// Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <returns>A InstalledModule instance created by the Information Service with server-initialized properties set.</returns>
        public InstalledModule Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Sends this instance. The created entity is returned as a new object.
            return SwisEntity.Create<InstalledModule>(db, "Orion.InstalledModule", this);
        }
        /// <summary>
        ///  Selects an instance of InstalledModule from the SWIS, based on its URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="Uri">the URI of the instance to read</param>
        public static InstalledModule Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            return SwisEntity.Read<InstalledModule>(db, Uri);
        }
        /// <summary>
        ///  Selects this instance of InstalledModule from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public InstalledModule Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Requires this instance's Uri to be set.
            return SwisEntity.Read<InstalledModule>(db, this.Uri);
        }
        /// <summary>
        ///  Updates a InstalledModule instance in the SWIS, identified by URI. The complete content of the given entity replaces the existing InstalledModule.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToUpdate">the InstalledModule object to update in the SWIS. Its URI identifies the instance to replace.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, InstalledModule entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is the default and is passed on unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        ///  Updates the InstalledModule instance in the SWIS. It is identified by the Uri property of this instance. The complete content of the given entity replaces the existing InstalledModule.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        ///  Deletes a InstalledModule instance in the SWIS, identified by URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToDelete">the InstalledModule instance to delete</param>
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, InstalledModule entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// Delete all items from an enumerable list of InstalledModule from the SWIS
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests.</param>
        /// <param name="entitiesToDelete">the items to be deleted</param>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, InstalledModule[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        /// <summary>
        ///  Deletes this InstalledModule instance from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

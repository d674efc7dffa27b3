using System.Linq;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Client-side view of the Orion.ForecastMetrics entity. Each property setter reports its value
    /// through SetValue and also keeps a local copy. GetForecastCapacity loads the related
    /// ForecastCapacity rows for this instance.
    /// </summary>
    [EntityAttribute("Orion.ForecastMetrics")]
    public class ForecastMetrics : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        /// <summary>
        /// The mapping ties each property name to its dbo.ForecastMetrics column. A key must match
        /// both the PropertyAttribute name and the string passed to SetValue, or the property is
        /// not linked to its column.
        /// </summary>
        public ForecastMetrics()
        {
            // Id is the only integer identifier here. The three threshold setting IDs are strings,
            // so compare them as text, not as numbers.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { { "CapacityThresholdSettingID", "dbo.ForecastMetrics.CapacityThresholdSettingID" }, { "CriticalThresholdSettingID", "dbo.ForecastMetrics.CriticalThresholdSettingID" }, { "DisplayName", "dbo.ForecastMetrics.DisplayName" }, { "EntityType", "dbo.ForecastMetrics.EntityType" }, { "Icon", "dbo.ForecastMetrics.Icon" }, { "Id", "dbo.ForecastMetrics.Id" }, { "Name", "dbo.ForecastMetrics.Name" }, { "SourceDataEntityName", "dbo.ForecastMetrics.SourceDataEntityName" }, { "ThresholdType", "dbo.ForecastMetrics.ThresholdType" }, { "UsePeakValues", "dbo.ForecastMetrics.UsePeakValues" }, { "WarningThresholdSettingID", "dbo.ForecastMetrics.WarningThresholdSettingID" } };
        }

        private string _CapacityThresholdSettingID;
        [PropertyAttribute("CapacityThresholdSettingID")]
        public string CapacityThresholdSettingID
        {
            get { return _CapacityThresholdSettingID; }
            // Every setter in this class follows the same order: first SetValue with the
            // property's name, then the backing field. The getter reads only the field. If a
            // rename changes one string and not the others, the getter and the value sent to the
            // service disagree.
            set
            {
                this.SetValue("CapacityThresholdSettingID", value);;
                _CapacityThresholdSettingID = value;
            }
        }
        private string _CriticalThresholdSettingID;
        [PropertyAttribute("CriticalThresholdSettingID")]
        public string CriticalThresholdSettingID
        {
            get { return _CriticalThresholdSettingID; }
            set
            {
                this.SetValue("CriticalThresholdSettingID", value);;
                _CriticalThresholdSettingID = value;
            }
        }
        private string _DisplayName;
        [PropertyAttribute("DisplayName")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                this.SetValue("DisplayName", value);;
                _DisplayName = value;
            }
        }
        private string _EntityType;
        [PropertyAttribute("EntityType")]
        public string EntityType
        {
            get { return _EntityType; }
            set
            {
                this.SetValue("EntityType", value);;
                _EntityType = value;
            }
        }
        private string _Icon;
        [PropertyAttribute("Icon")]
        public string Icon
        {
            get { return _Icon; }
            set
            {
                this.SetValue("Icon", value);;
                _Icon = value;
            }
        }
        /// <summary>
        /// Id is nullable and is not marked as Key. A new instance therefore has no Id until the
        /// service sets one on Create.
        /// </summary>
        private int? _Id;
        [PropertyAttribute("Id")]
        public int? Id
        {
            get { return _Id; }
            set
            {
                this.SetValue("Id", value);;
                _Id = value;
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
        private string _SourceDataEntityName;
        [PropertyAttribute("SourceDataEntityName")]
        public string SourceDataEntityName
        {
            get { return _SourceDataEntityName; }
            set
            {
                this.SetValue("SourceDataEntityName", value);;
                _SourceDataEntityName = value;
            }
        }
        /// <summary>
        /// ThresholdType is kept as a raw nullable int. No enum or range check is applied on the
        /// client.
        /// </summary>
        private int? _ThresholdType;
        [PropertyAttribute("ThresholdType")]
        public int? ThresholdType
        {
            get { return _ThresholdType; }
            set
            {
                this.SetValue("ThresholdType", value);;
                _ThresholdType = value;
            }
        }
        /// <summary>
        /// Nullable, so "not set" (null) is kept apart from false.
        /// </summary>
        private bool? _UsePeakValues;
        [PropertyAttribute("UsePeakValues")]
        public bool? UsePeakValues
        {
            get { return _UsePeakValues; }
            set
            {
                this.SetValue("UsePeakValues", value);;
                _UsePeakValues = value;
            }
        }
        private string _WarningThresholdSettingID;
        [PropertyAttribute("WarningThresholdSettingID")]
        public string WarningThresholdSettingID
        {
            get { return _WarningThresholdSettingID; }
            set
            {
                this.SetValue("WarningThresholdSettingID", value);;
                _WarningThresholdSettingID = value;
            }
        }
        /// <summary>
        /// Cache behind AssociatedForecastCapacity. It stays null until GetForecastCapacity fills
        /// it and is replaced on each call.
        /// </summary>
        private global::System.Collections.Generic.List<object> _ForecastCapacity;
        /// <summary>
        /// Navigation property with a plain auto-implemented backing. It does not go through
        /// SetValue and is independent of the cached collection below.
        /// </summary>
        [PropertyAttribute("ForecastCapacity", NavigationProperty = true)]
        public ForecastCapacity ForecastCapacity { get; set; }
        /// <summary>
        /// Returns only what the last GetForecastCapacity call cached and runs no query itself. The
        /// ?. keeps a null cache from throwing on ToList. Each read builds a new list, so changes
        /// to the returned list do not reach the cache.
        /// </summary>
        [PropertyAttribute("AssociatedForecastCapacity", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ForecastCapacity> AssociatedForecastCapacity
        {
            get
            {
                return CastCollection<ForecastCapacity>(_ForecastCapacity)?.ToList();
            }
        }

        /// <summary>
        /// Queries the service for every ForecastCapacity whose ForecastMetrics navigation has this
        /// instance's Uri. It caches the result for AssociatedForecastCapacity and returns it.
        /// </summary>
        public global::System.Collections.Generic.List<ForecastCapacity> GetForecastCapacity(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            // The filter needs this instance's Uri. An instance that was never read from or
            // created on the service has none, so both null and empty are rejected before any
            // request is made.
            if (string.IsNullOrEmpty(Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            // ToList runs the query at once, so the returned list is a snapshot. A later change on
            // the server is seen only after another call.
            var _ForecastCapacity = ctx.Entity<ForecastCapacity>().Where(p => p.ForecastMetrics.Uri == Uri).ToList();
            // The cache is stored as objects so the base type can hold it.
            // AssociatedForecastCapacity casts it back to ForecastCapacity.
            this._ForecastCapacity = CastCollection<object>(_ForecastCapacity);
            return _ForecastCapacity;
        }
        /// <summary>
        ///  Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToCreate"> instance to insert into the Information Service.</param>
        /// <returns>A ForecastMetrics instance created by the Information Service with server-initialized properties set.</returns>
        public static ForecastMetrics Create(ValteMex.InformationService.Linq.SwisContext db, ForecastMetrics entityToCreate)
        {
            // The entity name passed here must match the EntityAttribute on the class.
            return SwisEntity.Create<ForecastMetrics>(db, "Orion.ForecastMetrics", entityToCreate);
        }
        /// <summary>
        /// Inserts a new instance of an ISwisEntity type into a SWIS source.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <returns>A ForecastMetrics instance created by the Information Service with server-initialized properties set.</returns>
        public ForecastMetrics Create(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Sends this instance's current property values. The service's result is returned as a
            // new object, and this instance is not refreshed by the call.
            return SwisEntity.Create<ForecastMetrics>(db, "Orion.ForecastMetrics", this);
        }
        /// <summary>
        ///  Selects an instance of ForecastMetrics from the SWIS, based on its URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="Uri">the URI of the instance to read</param>
        public static ForecastMetrics Read(ValteMex.InformationService.Linq.SwisContext db, string Uri)
        {
            return SwisEntity.Read<ForecastMetrics>(db, Uri);
        }
        /// <summary>
        ///  Selects this instance of ForecastMetrics from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public ForecastMetrics Read(ValteMex.InformationService.Linq.SwisContext db)
        {
            // Uses this instance's Uri, so it only works on an instance that already carries one.
            return SwisEntity.Read<ForecastMetrics>(db, this.Uri);
        }
        /// <summary>
        ///  Updates a ForecastMetrics instance in the SWIS, identified by URI. The complete content of the given entity replaces the existing ForecastMetrics.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToUpdate">the ForecastMetrics object to update in the SWIS. Its URI identifies the instance to replace.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, ForecastMetrics entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is the default and is passed on unchanged.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        ///  Updates the ForecastMetrics instance in the SWIS. It is identified by the Uri property of this instance. The complete content of the given entity replaces the existing ForecastMetrics.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="propertySet">an optional parameter to specify the PropertySet to update (should be null)</param>
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        ///  Deletes a ForecastMetrics instance in the SWIS, identified by URI.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        /// <param name="entityToDelete">the ForecastMetrics instance to delete</param>
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ForecastMetrics entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// Delete all items from an enumerable list of ForecastMetrics from the SWIS
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests.</param>
        /// <param name="entitiesToDelete">the items to be deleted</param>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ForecastMetrics[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        /// <summary>
        ///  Deletes this ForecastMetrics instance from the SWIS.
        /// </summary>
        /// <param name="db"> the SwisContext object set up to make requests on.</param>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Text;
    
    
    /// <summary>
    /// Typed view of the Orion.Map entity. The constructor adds no column mappings, unlike the
    /// MaintenancePlanAssignment and MapStudioFiles classes.
    /// </summary>
    [EntityAttribute("Orion.Map")]
    public class Map : System.Entity, ISwisEntity {
        
        private global::System.Nullable<double> _Height;
        
        private global::System.Nullable<int> _MapID;
        
        private global::System.Nullable<global::System.Guid> _MapStudioFileID;
        
        private global::System.Nullable<double> _Width;
        
        private global::System.Collections.Generic.List<object> _MapStudioFile;
        
        private global::System.Collections.Generic.List<object> _Point;
        
        public Map() {
            // The mapping starts empty, so no property here has a column entry.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>();
        }
        
        [PropertyAttribute("Height")]
        public global::System.Nullable<double> Height {
            get {
                return this._Height;
            }
            set {
                this.SetValue("Height", value);
                this._Height = value;
            }
        }
        
        /// <summary>
        /// MapID is the only key property.
        /// </summary>
        [PropertyAttribute("MapID", Key=true)]
        public global::System.Nullable<int> MapID {
            get {
                return this._MapID;
            }
            set {
                this.SetValue("MapID", value);
                this._MapID = value;
            }
        }
        
        [PropertyAttribute("MapStudioFileID")]
        public global::System.Nullable<global::System.Guid> MapStudioFileID {
            get {
                return this._MapStudioFileID;
            }
            set {
                this.SetValue("MapStudioFileID", value);
                this._MapStudioFileID = value;
            }
        }
        
        [PropertyAttribute("Width")]
        public global::System.Nullable<double> Width {
            get {
                return this._Width;
            }
            set {
                this.SetValue("Width", value);
                this._Width = value;
            }
        }
        
        /// <summary>
        /// The link is not tracked by SetValue, and it is filled only when the service returns it.
        /// </summary>
        [PropertyAttribute("MapStudioFile", NavigationProperty=true)]
        public MapStudioFiles MapStudioFile {
            get;
            set;
        }
        
        /// <summary>
        /// Copy of the list cached by GetMapStudioFile, or null until that method has been called.
        /// </summary>
        [PropertyAttribute("AssociatedMapStudioFile", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<MapStudioFiles> AssociatedMapStudioFile {
            get {
                global::System.Collections.Generic.List<MapStudioFiles> results = this.CastCollection<MapStudioFiles>(this._MapStudioFile);
                if ((results != null)) {
                    return results.ToList();
                }
                return null;
            }
        }
        
        /// <summary>
        /// A standard navigation retrieval method which returns the target of the
        /// WirelessHeatMap navigation property.
        /// </summary>
        public global::System.Collections.Generic.List<MapStudioFiles> GetMapStudioFile(SwisContext ctx) {
            if ((ctx == null)) {
                throw new global::System.ArgumentNullException("ctx");
            }
            // An entity that has not been created or read yet has no Uri, and the navigation
            // lookup needs one.
            if (string.IsNullOrEmpty(Uri)) {
                throw new global::System.ArgumentNullException("Uri");
            }
            // Finds files whose WirelessHeatMap link points to this map.
            // MapStudioFiles.GetWirelessHeatMap queries the opposite direction.
            global::System.Collections.Generic.List<MapStudioFiles> results = ctx.Entity<MapStudioFiles>().Where(p=>(p.WirelessHeatMap.Uri == Uri)).ToList();
            // Overwrites the cache behind AssociatedMapStudioFile.
            this._MapStudioFile = this.CastCollection<object>(results);
            return results;
        }
        
        /// <summary>
        /// Single-point link; use GetPoint to load every point whose Map link is this map.
        /// </summary>
        [PropertyAttribute("Point", NavigationProperty=true)]
        public MapPoint Point {
            get;
            set;
        }
        
        [PropertyAttribute("AssociatedPoint", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<MapPoint> AssociatedPoint {
            get {
                // Null until GetPoint has run; afterwards each call returns a new copy of the
                // cached list.
                global::System.Collections.Generic.List<MapPoint> results = this.CastCollection<MapPoint>(this._Point);
                if ((results != null)) {
                    return results.ToList();
                }
                return null;
            }
        }
        
        /// <summary>
        /// A standard navigation retrieval method which returns the target of the
        /// Map navigation property.
        /// </summary>
        public global::System.Collections.Generic.List<MapPoint> GetPoint(SwisContext ctx) {
            if ((ctx == null)) {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(Uri)) {
                throw new global::System.ArgumentNullException("Uri");
            }
            // Queries MapPoint through its Map link, the reverse of MapPoint.GetMap.
            global::System.Collections.Generic.List<MapPoint> results = ctx.Entity<MapPoint>().Where(p=>(p.Map.Uri == Uri)).ToList();
            this._Point = this.CastCollection<object>(results);
            return results;
        }
        
        /// <summary>
        /// This method creates a new instance of Map on the server.
        /// </summary>
        public static Map Create(SwisContext db, Map entityToCreate) {
            return SwisEntity.Create<Map>(db, "Orion.Map", entityToCreate);
        }

        /// <summary>
        /// This method creates a new instance of Map on the server with the property values
        /// specified on the current object instance.
        /// The resulting Uri of the SWIS entity will be stored in this object's Uri property in memory.
        /// </summary>
        public Map Create(SwisContext db) {
            return SwisEntity.Create<Map>(db, "Orion.Map", this);
        }
        
        /// <summary>
        /// This method fetches an instance of the Map entity from the server.
        /// </summary>
        public static Map Read(SwisContext db, string Uri) {
            return SwisEntity.Read<Map>(db, Uri);
        }
        
        /// <summary>
        /// This method fetches the complete state of the given entity from the server and updates the instance of this class with all returned property values.
        /// </summary>
        public Map Read(SwisContext db) {
            return SwisEntity.Read<Map>(db, Uri);
        }
        
        /// <summary>
        /// This method updates the state of an existing Map instance with the provided property values.
        /// </summary>
        public static void Update(SwisContext db, Map entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// This method updates the state of the server-side entity with the current property values specified as part of this entity instance.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet=null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        /// <summary>
        /// This method deletes the entity represented by this instance from the server.
        /// </summary>
        public static void Delete(SwisContext db, Map entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Array covariance lets Map[] be passed as object[] without copying it, and all items go
        /// in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, Map[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// This method deletes the entity represented by this instance from the server.
        /// </summary>
        public void Delete(SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}

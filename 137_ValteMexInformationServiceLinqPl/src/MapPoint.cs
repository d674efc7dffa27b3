namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Text;
    
    
    /// <summary>
    /// The entity name contains a dot ("Orion.Map.Point"), and the same string must be used in
    /// Create.
    /// </summary>
    [EntityAttribute("Orion.Map.Point")]
    public class MapPoint : System.Entity, ISwisEntity {
        
        private global::System.Nullable<int> _MapID;
        
        private global::System.Nullable<int> _PointID;
        
        private global::System.Nullable<double> _X;
        
        private global::System.Nullable<double> _Y;
        
        private global::System.Collections.Generic.List<object> _Map;
        
        public MapPoint() {
            // The mapping is left empty, with no column entries added.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>();
        }
        
        [PropertyAttribute("MapID")]
        public global::System.Nullable<int> MapID {
            get {
                return this._MapID;
            }
            set {
                this.SetValue("MapID", value);
                this._MapID = value;
            }
        }
        
        /// <summary>
        /// PointID is the key. MapID only links the point to its map.
        /// </summary>
        [PropertyAttribute("PointID", Key=true)]
        public global::System.Nullable<int> PointID {
            get {
                return this._PointID;
            }
            set {
                this.SetValue("PointID", value);
                this._PointID = value;
            }
        }
        
        [PropertyAttribute("X")]
        public global::System.Nullable<double> X {
            get {
                return this._X;
            }
            set {
                this.SetValue("X", value);
                this._X = value;
            }
        }
        
        [PropertyAttribute("Y")]
        public global::System.Nullable<double> Y {
            get {
                return this._Y;
            }
            set {
                this.SetValue("Y", value);
                this._Y = value;
            }
        }
        
        /// <summary>
        /// Untracked navigation link to the owning map.
        /// </summary>
        [PropertyAttribute("Map", NavigationProperty=true)]
        public Map Map {
            get;
            set;
        }
        
        /// <summary>
        /// Copy of the list cached by GetMap, or null before GetMap has run.
        /// </summary>
        [PropertyAttribute("AssociatedMap", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<Map> AssociatedMap {
            get {
                global::System.Collections.Generic.List<Map> results = this.CastCollection<Map>(this._Map);
                if ((results != null)) {
                    return results.ToList();
                }
                return null;
            }
        }
        
        /// <summary>
        /// A standard navigation retrieval method which returns the target of the
        /// Point navigation property.
        /// </summary>
        public global::System.Collections.Generic.List<Map> GetMap(SwisContext ctx) {
            if ((ctx == null)) {
                throw new global::System.ArgumentNullException("ctx");
            }
            // Requires a Uri, so the point must first have been created or read.
            if (string.IsNullOrEmpty(Uri)) {
                throw new global::System.ArgumentNullException("Uri");
            }
            // Selects maps whose Point link equals this point's Uri. A map can match this way, so
            // a list is returned.
            global::System.Collections.Generic.List<Map> results = ctx.Entity<Map>().Where(p=>(p.Point.Uri == Uri)).ToList();
            // Each call overwrites the cache behind AssociatedMap.
            this._Map = this.CastCollection<object>(results);
            return results;
        }
        
        /// <summary>
        /// This method creates a new instance of MapPoint on the server.
        /// </summary>
        public static MapPoint Create(SwisContext db, MapPoint entityToCreate) {
            return SwisEntity.Create<MapPoint>(db, "Orion.Map.Point", entityToCreate);
        }

        /// <summary>
        /// This method creates a new instance of MapPoint on the server with the property values
        /// specified on the current object instance.
        /// The resulting Uri of the SWIS entity will be stored in this object's Uri property in memory.
        /// </summary>
        public MapPoint Create(SwisContext db) {
            return SwisEntity.Create<MapPoint>(db, "Orion.Map.Point", this);
        }
        
        /// <summary>
        /// This method fetches an instance of the MapPoint entity from the server.
        /// </summary>
        public static MapPoint Read(SwisContext db, string Uri) {
            return SwisEntity.Read<MapPoint>(db, Uri);
        }
        
        /// <summary>
        /// This method fetches the complete state of the given entity from the server and updates the instance of this class with all returned property values.
        /// </summary>
        public MapPoint Read(SwisContext db) {
            return SwisEntity.Read<MapPoint>(db, Uri);
        }
        
        /// <summary>
        /// This method updates the state of an existing MapPoint instance with the provided property values.
        /// </summary>
        public static void Update(SwisContext db, MapPoint entityToUpdate, string[] propertySet=null)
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
        public static void Delete(SwisContext db, MapPoint entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Hands the whole array to one BulkDelete call as object[].
        /// </summary>
        public static void BulkDelete(SwisContext db, MapPoint[] entitiesToDelete) {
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

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Text;
    
    
    /// <summary>
    /// Memory statistics row for each node. It derives from StatisticsEntity, not Entity.
    /// </summary>
    [EntityAttribute("Orion.MemoryMultiLoad")]
    public class MemoryMultiLoad : System.StatisticsEntity, ISwisEntity {
        
        private global::System.Nullable<double> _AvgMemoryUsed;
        
        private global::System.Nullable<double> _AvgPercentMemoryUsed;
        
        private global::System.Nullable<short> _Index;
        
        private global::System.Nullable<double> _MaxMemoryUsed;
        
        private global::System.Nullable<double> _MinMemoryUsed;
        
        private global::System.Nullable<int> _NodeID;
        
        private global::System.Nullable<global::System.DateTime> _TimeStampUTC;
        
        private global::System.Nullable<double> _TotalMemory;
        
        private global::System.Collections.Generic.List<object> _Node;
        
        public MemoryMultiLoad() {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>();
            this.propertyMapping.Add("AvgMemoryUsed", "dbo.MemoryMultiLoad.AvgMemoryUsed");
            this.propertyMapping.Add("AvgPercentMemoryUsed", "dbo.MemoryMultiLoad.AvgPercentMemoryUsed");
            this.propertyMapping.Add("Index", "dbo.MemoryMultiLoad.Index");
            this.propertyMapping.Add("MaxMemoryUsed", "dbo.MemoryMultiLoad.MaxMemoryUsed");
            this.propertyMapping.Add("MinMemoryUsed", "dbo.MemoryMultiLoad.MinMemoryUsed");
            this.propertyMapping.Add("NodeID", "dbo.MemoryMultiLoad.NodeID");
            // ObservationTimestamp and TimeStampUTC both map to the TimeStampUTC column. Weight is
            // mapped here but has no property in this class.
            this.propertyMapping.Add("ObservationTimestamp", "dbo.MemoryMultiLoad.TimeStampUTC");
            this.propertyMapping.Add("TimeStampUTC", "dbo.MemoryMultiLoad.TimeStampUTC");
            this.propertyMapping.Add("TotalMemory", "dbo.MemoryMultiLoad.TotalMemory");
            this.propertyMapping.Add("Weight", "dbo.MemoryMultiLoad.Weight");
        }
        
        [PropertyAttribute("AvgMemoryUsed")]
        public global::System.Nullable<double> AvgMemoryUsed {
            get {
                return this._AvgMemoryUsed;
            }
            set {
                this.SetValue("AvgMemoryUsed", value);
                this._AvgMemoryUsed = value;
            }
        }
        
        [PropertyAttribute("AvgPercentMemoryUsed")]
        public global::System.Nullable<double> AvgPercentMemoryUsed {
            get {
                return this._AvgPercentMemoryUsed;
            }
            set {
                this.SetValue("AvgPercentMemoryUsed", value);
                this._AvgPercentMemoryUsed = value;
            }
        }
        
        /// <summary>
        /// Index and NodeID together form the key, so both must be set to identify a row.
        /// </summary>
        [PropertyAttribute("Index", Key=true)]
        public global::System.Nullable<short> Index {
            get {
                return this._Index;
            }
            set {
                this.SetValue("Index", value);
                this._Index = value;
            }
        }
        
        [PropertyAttribute("MaxMemoryUsed")]
        public global::System.Nullable<double> MaxMemoryUsed {
            get {
                return this._MaxMemoryUsed;
            }
            set {
                this.SetValue("MaxMemoryUsed", value);
                this._MaxMemoryUsed = value;
            }
        }
        
        [PropertyAttribute("MinMemoryUsed")]
        public global::System.Nullable<double> MinMemoryUsed {
            get {
                return this._MinMemoryUsed;
            }
            set {
                this.SetValue("MinMemoryUsed", value);
                this._MinMemoryUsed = value;
            }
        }
        
        /// <summary>
        /// Second key property. See Index.
        /// </summary>
        [PropertyAttribute("NodeID", Key=true)]
        public global::System.Nullable<int> NodeID {
            get {
                return this._NodeID;
            }
            set {
                this.SetValue("NodeID", value);
                this._NodeID = value;
            }
        }
        
        [PropertyAttribute("TimeStampUTC")]
        public global::System.Nullable<global::System.DateTime> TimeStampUTC {
            get {
                return this._TimeStampUTC;
            }
            set {
                this.SetValue("TimeStampUTC", value);
                this._TimeStampUTC = value;
            }
        }
        
        [PropertyAttribute("TotalMemory")]
        public global::System.Nullable<double> TotalMemory {
            get {
                return this._TotalMemory;
            }
            set {
                this.SetValue("TotalMemory", value);
                this._TotalMemory = value;
            }
        }
        
        /// <summary>
        /// Untracked link to the node that the statistics belong to.
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty=true)]
        public Nodes Node {
            get;
            set;
        }
        
        /// <summary>
        /// Copy of the nodes cached by GetNode, or null before GetNode has run.
        /// </summary>
        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<Nodes> AssociatedNode {
            get {
                global::System.Collections.Generic.List<Nodes> results = this.CastCollection<Nodes>(this._Node);
                if ((results != null)) {
                    return results.ToList();
                }
                return null;
            }
        }
        
        /// <summary>
        /// A standard navigation retrieval method which returns the target of the
        /// MemoryMultiLoadHistory navigation property.
        /// </summary>
        public global::System.Collections.Generic.List<Nodes> GetNode(SwisContext ctx) {
            if ((ctx == null)) {
                throw new global::System.ArgumentNullException("ctx");
            }
            // The lookup uses this row's Uri, so the row must come from the server.
            if (string.IsNullOrEmpty(Uri)) {
                throw new global::System.ArgumentNullException("Uri");
            }
            // Selects nodes whose MemoryMultiLoadHistory link equals this row's Uri.
            global::System.Collections.Generic.List<Nodes> results = ctx.Entity<Nodes>().Where(p=>(p.MemoryMultiLoadHistory.Uri == Uri)).ToList();
            // Overwrites the cache behind AssociatedNode.
            this._Node = this.CastCollection<object>(results);
            return results;
        }
        
        /// <summary>
        /// This method creates a new instance of MemoryMultiLoad on the server.
        /// </summary>
        public static MemoryMultiLoad Create(SwisContext db, MemoryMultiLoad entityToCreate) {
            return SwisEntity.Create<MemoryMultiLoad>(db, "Orion.MemoryMultiLoad", entityToCreate);
        }

        /// <summary>
        /// This method creates a new instance of MemoryMultiLoad on the server with the property values
        /// specified on the current object instance.
        /// The resulting Uri of the SWIS entity will be stored in this object's Uri property in memory.
        /// </summary>
        public MemoryMultiLoad Create(SwisContext db) {
            return SwisEntity.Create<MemoryMultiLoad>(db, "Orion.MemoryMultiLoad", this);
        }
        
        /// <summary>
        /// This method fetches an instance of the MemoryMultiLoad entity from the server.
        /// </summary>
        public static MemoryMultiLoad Read(SwisContext db, string Uri) {
            return SwisEntity.Read<MemoryMultiLoad>(db, Uri);
        }
        
        /// <summary>
        /// This method fetches the complete state of the given entity from the server and updates the instance of this class with all returned property values.
        /// </summary>
        public MemoryMultiLoad Read(SwisContext db) {
            return SwisEntity.Read<MemoryMultiLoad>(db, Uri);
        }
        
        /// <summary>
        /// This method updates the state of an existing MemoryMultiLoad instance with the provided property values.
        /// </summary>
        public static void Update(SwisContext db, MemoryMultiLoad entityToUpdate, string[] propertySet=null)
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
        public static void Delete(SwisContext db, MemoryMultiLoad entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Passes the array to BulkDelete as object[] in a single call.
        /// </summary>
        public static void BulkDelete(SwisContext db, MemoryMultiLoad[] entitiesToDelete) {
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

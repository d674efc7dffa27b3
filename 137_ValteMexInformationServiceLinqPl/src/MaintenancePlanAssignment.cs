namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Text;
    
    
    /// <summary>
    /// Typed view of the Orion.MaintenancePlanAssignment entity. The string in the attribute must
    /// match the name passed to Create below, or queries and creates address different entities.
    /// </summary>
    [EntityAttribute("Orion.MaintenancePlanAssignment")]
    public class MaintenancePlanAssignment : System.Entity, ISwisEntity {
        
        private global::System.Nullable<bool> _Enabled;
        
        private global::System.Nullable<int> _EntityID;
        
        private string _EntityType;
        
        private string _EntityUri;
        
        private global::System.Nullable<int> _ID;
        
        private global::System.Nullable<int> _MaintenancePlanID;
        
        private global::System.Collections.Generic.List<object> _Plan;
        
        public MaintenancePlanAssignment() {
            // Maps each typed property to its backing column. The keys are the same strings given
            // to PropertyAttribute and SetValue, so renaming a property here without renaming the
            // others breaks the mapping.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>();
            this.propertyMapping.Add("Enabled", "dbo.MaintenancePlanAssignments.Enabled");
            this.propertyMapping.Add("EntityID", "dbo.MaintenancePlanAssignments.EntityID");
            this.propertyMapping.Add("EntityType", "dbo.MaintenancePlanAssignments.EntityType");
            this.propertyMapping.Add("EntityUri", "dbo.MaintenancePlanAssignments.EntityUri");
            this.propertyMapping.Add("ID", "dbo.MaintenancePlanAssignments.ID");
            this.propertyMapping.Add("MaintenancePlanID", "dbo.MaintenancePlanAssignments.MaintenancePlanID");
        }
        
        [PropertyAttribute("Enabled")]
        public global::System.Nullable<bool> Enabled {
            get {
                return this._Enabled;
            }
            set {
                // SetValue is called before the field is written, so the base entity records the
                // change even when the same value is assigned again.
                this.SetValue("Enabled", value);
                this._Enabled = value;
            }
        }
        
        [PropertyAttribute("EntityID")]
        public global::System.Nullable<int> EntityID {
            get {
                return this._EntityID;
            }
            set {
                this.SetValue("EntityID", value);
                this._EntityID = value;
            }
        }
        
        [PropertyAttribute("EntityType")]
        public string EntityType {
            get {
                return this._EntityType;
            }
            set {
                this.SetValue("EntityType", value);
                this._EntityType = value;
            }
        }
        
        [PropertyAttribute("EntityUri")]
        public string EntityUri {
            get {
                return this._EntityUri;
            }
            set {
                this.SetValue("EntityUri", value);
                this._EntityUri = value;
            }
        }
        
        /// <summary>
        /// ID is the only key property, so it identifies the row for Read, Update and Delete.
        /// </summary>
        [PropertyAttribute("ID", Key=true)]
        public global::System.Nullable<int> ID {
            get {
                return this._ID;
            }
            set {
                this.SetValue("ID", value);
                this._ID = value;
            }
        }
        
        [PropertyAttribute("MaintenancePlanID")]
        public global::System.Nullable<int> MaintenancePlanID {
            get {
                return this._MaintenancePlanID;
            }
            set {
                this.SetValue("MaintenancePlanID", value);
                this._MaintenancePlanID = value;
            }
        }
        
        /// <summary>
        /// Plain auto-property with no SetValue call, so assigning it is not tracked as a change.
        /// </summary>
        [PropertyAttribute("Plan", NavigationProperty=true)]
        public MaintenancePlan Plan {
            get;
            set;
        }
        
        /// <summary>
        /// Returns a fresh copy of the list cached by GetPlan. It is null until GetPlan has run,
        /// and changing the returned list does not change the cache.
        /// </summary>
        [PropertyAttribute("AssociatedPlan", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<MaintenancePlan> AssociatedPlan {
            get {
                global::System.Collections.Generic.List<MaintenancePlan> results = this.CastCollection<MaintenancePlan>(this._Plan);
                if ((results != null)) {
                    return results.ToList();
                }
                return null;
            }
        }
        
        /// <summary>
        /// A standard navigation retrieval method which returns the target of the
        /// Assignments navigation property.
        /// </summary>
        public global::System.Collections.Generic.List<MaintenancePlan> GetPlan(SwisContext ctx) {
            if ((ctx == null)) {
                throw new global::System.ArgumentNullException("ctx");
            }
            // Uri is set only once the entity exists on the server, and the query below cannot
            // match anything without it.
            if (string.IsNullOrEmpty(Uri)) {
                throw new global::System.ArgumentNullException("Uri");
            }
            // Matches plans whose Assignments link points back to this assignment's Uri. The Where
            // clause becomes part of the service query.
            global::System.Collections.Generic.List<MaintenancePlan> results = ctx.Entity<MaintenancePlan>().Where(p=>(p.Assignments.Uri == Uri)).ToList();
            // Caches the results for AssociatedPlan; every call replaces the previous cache.
            this._Plan = this.CastCollection<object>(results);
            return results;
        }
        
        /// <summary>
        /// This method creates a new instance of MaintenancePlanAssignment on the server.
        /// </summary>
        public static MaintenancePlanAssignment Create(SwisContext db, MaintenancePlanAssignment entityToCreate) {
            return SwisEntity.Create<MaintenancePlanAssignment>(db, "Orion.MaintenancePlanAssignment", entityToCreate);
        }

        /// <summary>
        /// This method creates a new instance of MaintenancePlanAssignment on the server with the property values
        /// specified on the current object instance.
        /// The resulting Uri of the SWIS entity will be stored in this object's Uri property in memory.
        /// </summary>
        public MaintenancePlanAssignment Create(SwisContext db) {
            return SwisEntity.Create<MaintenancePlanAssignment>(db, "Orion.MaintenancePlanAssignment", this);
        }
        
        /// <summary>
        /// This method fetches an instance of the MaintenancePlanAssignment entity from the server.
        /// </summary>
        public static MaintenancePlanAssignment Read(SwisContext db, string Uri) {
            return SwisEntity.Read<MaintenancePlanAssignment>(db, Uri);
        }
        
        /// <summary>
        /// This method fetches the complete state of the given entity from the server and updates the instance of this class with all returned property values.
        /// </summary>
        public MaintenancePlanAssignment Read(SwisContext db) {
            return SwisEntity.Read<MaintenancePlanAssignment>(db, Uri);
        }
        
        /// <summary>
        /// This method updates the state of an existing MaintenancePlanAssignment instance with the provided property values.
        /// </summary>
        public static void Update(SwisContext db, MaintenancePlanAssignment entityToUpdate, string[] propertySet=null)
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
        public static void Delete(SwisContext db, MaintenancePlanAssignment entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// The array is passed as object[] through array covariance, so all entities go to the
        /// service in a single BulkDelete call.
        /// </summary>
        public static void BulkDelete(SwisContext db, MaintenancePlanAssignment[] entitiesToDelete) {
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

/*
 * Maps a technology record, keyed by the string TechnologyID, together with its TargetEntity, and
 * links it to TechnologyPolling records. GetTechnologyPollings queries the pollings whose
 * Technology navigation has this entity's Uri and caches them in _TechnologyPollings.
 * AssociatedTechnologyPollings reads back from that cache, so it reflects only the last load.
 * Setters report through SetValue before storing, and create, read, update and delete calls
 * forward to SwisEntity under Orion.Technology.
 */
using ValteMex.InformationService.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    [EntityAttribute("Orion.Technology")]
    public class Technology : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity {
        private string _TargetEntity;
        private string _TechnologyID;
        /// <summary>
        /// Holds the pollings from the last GetTechnologyPollings call as plain objects; it is null
        /// until that call runs.
        /// </summary>
        private List<Object> _TechnologyPollings;
        public Technology() {
            // Description and DisplayName both map to Orion.Technology.DisplayName, and neither
            // property is declared in this class.
            this.propertyMapping = new Dictionary<string, string>() {
                { "Description", "Orion.Technology.DisplayName" },
                { "DisplayName", "Orion.Technology.DisplayName" },
                { "TargetEntity", "Orion.Technology.TargetEntity" },
                { "TechnologyID", "Orion.Technology.TechnologyID" }
            };
        }
        
        [PropertyAttribute("TargetEntity")]
        public string TargetEntity { 
                get { return this._TargetEntity;  }
                set { this.SetValue("TargetEntity", value); this._TargetEntity = value; }
        }
        
        /// <summary>
        /// The key is a string and is null on a new instance.
        /// </summary>
        [PropertyAttribute("TechnologyID", Key=true)]
        public string TechnologyID { 
                get { return this._TechnologyID;  }
                set { this.SetValue("TechnologyID", value); this._TechnologyID = value; }
        }
        
        /// <summary>
        /// This auto-property is not connected to _TechnologyPollings; neither
        /// GetTechnologyPollings nor the collection getter reads or sets it.
        /// </summary>
        [PropertyAttribute("TechnologyPollings", NavigationProperty=true)]
        public TechnologyPolling TechnologyPollings { get; set; }
        
        [PropertyAttribute("AssociatedTechnologyPollings", NavigationPropertyCollection=true)]
        public List<TechnologyPolling> AssociatedTechnologyPollings {
            get {
                // A null cast result is returned as null. Otherwise ToList hands back a new list,
                // so changes to it leave the cache unchanged.
                var list = this.CastCollection<TechnologyPolling>(this._TechnologyPollings);
                return (list != null)? list.ToList() : null;
            }
        }
        
        public List<TechnologyPolling> GetTechnologyPollings(SwisContext ctx) {
            if (ctx == null) {
                throw new ArgumentNullException("ctx");
            }
            // The query filters by Uri, so a null or empty Uri is refused before any query is
            // built.
            if (String.IsNullOrEmpty(this.Uri)) {
                throw new ArgumentNullException("Uri");
            }
            // ToList runs the query immediately. Each call queries again and replaces the cache
            // with the new results.
            var list = ctx.Entity<TechnologyPolling>().Where(p => p.Technology.Uri == this.Uri).ToList();
            this._TechnologyPollings = this.CastCollection<object>(list);
            return list;
        }
    
        public static Technology Create(SwisContext db, Technology entityToCreate) {
            return SwisEntity.Create<Technology>(db, "Orion.Technology", entityToCreate);
        }
        
        public Technology Create(SwisContext db) {
            return SwisEntity.Create<Technology>(db, "Orion.Technology", this);
        }
        
        /// <summary>
        /// Uri here is the parameter, which shadows the inherited property; the instance Read below
        /// passes this.Uri.
        /// </summary>
        public static Technology Read(SwisContext db, string Uri) {
            return SwisEntity.Read<Technology>(db, Uri);
        }
        
        public Technology Read(SwisContext db) {
            return SwisEntity.Read<Technology>(db, Uri);
        }
        
        public static void Update(SwisContext db, Technology entityToUpdate, string[] propertySet = null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db,string[] propertySet = null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, Technology entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, Technology[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}

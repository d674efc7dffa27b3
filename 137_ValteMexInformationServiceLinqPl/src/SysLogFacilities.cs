/*
 * Maps a syslog facility as a code-and-name pair, keyed by FacilityCode. Create, read, update and
 * delete calls are forwarded to SwisEntity under the name Orion.SysLogFacilities. Both setters
 * call SetValue before storing into their backing fields, and the getters return only those
 * fields.
 */
using ValteMex.InformationService.Linq;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    [EntityAttribute("Orion.SysLogFacilities")]
    public class SysLogFacilities : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity {
        /// <summary>
        /// Nullable&lt;byte&gt; limits the code to 0 through 255, with null for a value never set.
        /// Assigning an int such as 300 needs an explicit cast, which wraps it to 44 in an
        /// unchecked context.
        /// </summary>
        private Nullable<byte> _FacilityCode;
        private string _FacilityName;
        public SysLogFacilities() {
            // The mapping targets dbo.SysLogFacilities columns, not the Orion entity name that
            // Create passes.
            this.propertyMapping = new Dictionary<string, string>() {
                { "FacilityCode", "dbo.SysLogFacilities.FacilityCode" },
                { "FacilityName", "dbo.SysLogFacilities.FacilityName" }
            };
        }
        
        /// <summary>
        /// FacilityCode is the key property and is null on a new instance.
        /// </summary>
        [PropertyAttribute("FacilityCode", Key=true)]
        public Nullable<byte> FacilityCode { 
                get { return this._FacilityCode;  }
                set { this.SetValue("FacilityCode", value); this._FacilityCode = value; }
        }
        
        [PropertyAttribute("FacilityName")]
        public string FacilityName { 
                get { return this._FacilityName;  }
                set { this.SetValue("FacilityName", value); this._FacilityName = value; }
        }
    
        public static SysLogFacilities Create(SwisContext db, SysLogFacilities entityToCreate) {
            return SwisEntity.Create<SysLogFacilities>(db, "Orion.SysLogFacilities", entityToCreate);
        }
        
        public SysLogFacilities Create(SwisContext db) {
            return SwisEntity.Create<SysLogFacilities>(db, "Orion.SysLogFacilities", this);
        }
        
        /// <summary>
        /// The Uri parameter shadows the inherited property here; the instance Read passes
        /// this.Uri.
        /// </summary>
        public static SysLogFacilities Read(SwisContext db, string Uri) {
            return SwisEntity.Read<SysLogFacilities>(db, Uri);
        }
        
        public SysLogFacilities Read(SwisContext db) {
            return SwisEntity.Read<SysLogFacilities>(db, Uri);
        }
        
        public static void Update(SwisContext db, SysLogFacilities entityToUpdate, string[] propertySet = null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db,string[] propertySet = null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, SysLogFacilities entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// The whole array is handed to SwisEntity.BulkDelete in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, SysLogFacilities[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Maps a syslog severity as a code-and-name pair, keyed by SeverityCode. Create, read, update and
 * delete calls are forwarded to SwisEntity under the name Orion.SysLogSeverities. Each setter
 * reports the change through SetValue and then stores it in its backing field, and the getters
 * read only those fields.
 */
using ValteMex.InformationService.Linq;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    [EntityAttribute("Orion.SysLogSeverities")]
    public class SysLogSeverities : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity {
        /// <summary>
        /// Nullable&lt;byte&gt; keeps the code within 0 to 255, or null when never set. An explicit
        /// cast from the int 260 wraps to 4 unless checked arithmetic is on.
        /// </summary>
        private Nullable<byte> _SeverityCode;
        private string _SeverityName;
        public SysLogSeverities() {
            // Both properties map to dbo.SysLogSeverities columns, not to the Orion name that
            // Create uses.
            this.propertyMapping = new Dictionary<string, string>() {
                { "SeverityCode", "dbo.SysLogSeverities.SeverityCode" },
                { "SeverityName", "dbo.SysLogSeverities.SeverityName" }
            };
        }
        
        /// <summary>
        /// SeverityCode is the key property and starts null on a new instance.
        /// </summary>
        [PropertyAttribute("SeverityCode", Key=true)]
        public Nullable<byte> SeverityCode { 
                get { return this._SeverityCode;  }
                set { this.SetValue("SeverityCode", value); this._SeverityCode = value; }
        }
        
        [PropertyAttribute("SeverityName")]
        public string SeverityName { 
                get { return this._SeverityName;  }
                set { this.SetValue("SeverityName", value); this._SeverityName = value; }
        }
    
        public static SysLogSeverities Create(SwisContext db, SysLogSeverities entityToCreate) {
            return SwisEntity.Create<SysLogSeverities>(db, "Orion.SysLogSeverities", entityToCreate);
        }
        
        public SysLogSeverities Create(SwisContext db) {
            return SwisEntity.Create<SysLogSeverities>(db, "Orion.SysLogSeverities", this);
        }
        
        /// <summary>
        /// Inside this static method the Uri parameter hides the inherited property; the instance
        /// Read passes this.Uri.
        /// </summary>
        public static SysLogSeverities Read(SwisContext db, string Uri) {
            return SwisEntity.Read<SysLogSeverities>(db, Uri);
        }
        
        public SysLogSeverities Read(SwisContext db) {
            return SwisEntity.Read<SysLogSeverities>(db, Uri);
        }
        
        public static void Update(SwisContext db, SysLogSeverities entityToUpdate, string[] propertySet = null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db,string[] propertySet = null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, SysLogSeverities entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// The array goes to SwisEntity.BulkDelete in one call rather than one Delete per entity.
        /// </summary>
        public static void BulkDelete(SwisContext db, SysLogSeverities[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}

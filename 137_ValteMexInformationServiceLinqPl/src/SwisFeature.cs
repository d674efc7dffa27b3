/*
 * Registers the entity name Orion.SwisFeature for a Feature subclass that declares no fields or
 * properties of its own and maps only Name to Orion.SwisFeature.Name. Its create, read, update and
 * delete members just forward to SwisEntity, passing either the given entity or this instance.
 */
using ValteMex.InformationService.Linq;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion {
    [EntityAttribute("Orion.SwisFeature")]
    public class SwisFeature : ValteMex.InformationService.Linq.Plugins.OLM.System.Feature, ISwisEntity {
        public SwisFeature() {
            // Name is the only mapped property, and it is not declared in this class.
            this.propertyMapping = new Dictionary<string, string>() {
                { "Name", "Orion.SwisFeature.Name" }
            };
        }
    
        public static SwisFeature Create(SwisContext db, SwisFeature entityToCreate) {
            return SwisEntity.Create<SwisFeature>(db, "Orion.SwisFeature", entityToCreate);
        }
        
        public SwisFeature Create(SwisContext db) {
            return SwisEntity.Create<SwisFeature>(db, "Orion.SwisFeature", this);
        }
        
        /// <summary>
        /// The Uri parameter hides the inherited property in this static method; the instance Read
        /// below passes this.Uri.
        /// </summary>
        public static SwisFeature Read(SwisContext db, string Uri) {
            return SwisEntity.Read<SwisFeature>(db, Uri);
        }
        
        public SwisFeature Read(SwisContext db) {
            return SwisEntity.Read<SwisFeature>(db, Uri);
        }
        
        public static void Update(SwisContext db, SwisFeature entityToUpdate, string[] propertySet = null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db,string[] propertySet = null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, SwisFeature entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, SwisFeature[] entitiesToDelete) {
            // The whole array is passed to SwisEntity.BulkDelete in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}

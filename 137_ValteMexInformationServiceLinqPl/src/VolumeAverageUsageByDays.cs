/*
 * Exposes Orion.VolumeAverageUsageByDays as a UsageByDays subtype, with its own property-to-column
 * mapping and create, read, update and delete wrappers over SwisEntity. The constructor points its
 * mapped names at columns of dbo.VolumeUsageByDays and renames two of them along the way.
 * MetricName, the one property declared here, goes through SetValue like the others but has no
 * mapping entry.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion{
    [EntityAttribute("Orion.VolumeAverageUsageByDays")]
    public class VolumeAverageUsageByDays: UsageByDays, ValteMex.InformationService.Linq.ISwisEntity {
        
        
        /// <summary>
        /// Runs after the UsageByDays constructor and replaces propertyMapping entirely, so any
        /// entries the base added are gone. Property and column names differ here: for example,
        /// InstanceId maps to the VolumeId column and PercentAvgUsage maps to PercentDiskUsed.
        /// </summary>
        public VolumeAverageUsageByDays() : 
                base() {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { 
                    { "DateTime", "dbo.VolumeUsageByDays.DateTime" }, 
                    { "InstanceId", "dbo.VolumeUsageByDays.VolumeId" }, 
                    { "PercentAvgUsage", "dbo.VolumeUsageByDays.PercentDiskUsed" }};
        }
        
        /// <summary>
        /// MetricName is absent from the propertyMapping dictionary above, although its setter
        /// still calls SetValue with the key "MetricName".
        /// </summary>
        private string _MetricName;
        
        [PropertyAttribute("MetricName")]
        public string MetricName {
            get {
                return this._MetricName;
            }
            // SetValue runs before the field is written, so if it throws, the getter returns the
            // old value.
            set {
                this.SetValue("MetricName", value);
                this._MetricName = value;
            }
        }
        
        /// <summary>
        /// Creates under the literal "Orion.VolumeAverageUsageByDays", which must match the
        /// EntityAttribute string. The table named in the mapping is dbo.VolumeUsageByDays, not a
        /// table carrying this entity's name.
        /// </summary>
        public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays Create(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays entityToCreate) {
            return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays>(db, "Orion.VolumeAverageUsageByDays", entityToCreate);
        }
        
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays Create(ValteMex.InformationService.Linq.SwisContext db) {
            return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays>(db, "Orion.VolumeAverageUsageByDays", this);
        }
        
        public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays Read(ValteMex.InformationService.Linq.SwisContext db, string Uri) {
            return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays>(db, Uri);
        }
        
        /// <summary>
        /// Reads by this object's Uri and returns a new typed result. The current instance is not
        /// assigned by this method.
        /// </summary>
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays Read(ValteMex.InformationService.Linq.SwisContext db) {
            return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays>(db, this.Uri);
        }
        
        /// <summary>
        /// propertySet defaults to null and reaches SwisEntity.Update unchanged.
        /// </summary>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays entityToUpdate, string[] propertySet=null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet=null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Removes every element of the array through one SwisEntity.BulkDelete call.
        /// </summary>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumeAverageUsageByDays[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(ValteMex.InformationService.Linq.SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}

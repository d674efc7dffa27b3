/*
 * Models the capacity forecast record of a volume, building on ForecastCapacity, and is keyed by
 * InstanceId. DetailsUrl and InstanceUri are read-only auto-properties. InstanceId is the only
 * property here that calls SetValue before storing its value. The constructor maps 25 property
 * names to dbo.VolumesForecastCapacity columns. GetVolume loads the Volumes whose ForecastCapacity
 * link has this entity's Uri into _Volume, and AssociatedVolume hands out copies. The CRUD members
 * forward to SwisEntity under Orion.VolumesForecastCapacity.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Runtime.Serialization;
    using global::System.Text;
    using ValteMex.InformationService.Linq;
    using ValteMex.InformationService.Linq.Plugins;
    using ValteMex.InformationService.Contract2;
    using ValteMex.InformationService.Linq.Plugins.OLM;
    
    
    /// <summary>
    /// Model classes for Orion.VolumesForecastCapacity
    /// </summary>
    [EntityAttribute("Orion.VolumesForecastCapacity")]
    public class VolumesForecastCapacity : ForecastCapacity, ISwisEntity
    {
        
        /// <summary>
        /// 
        /// SWQL Type: System.String. 
        /// </summary>
        [PropertyAttribute("DetailsUrl", ReadOnly=true)]
        public string DetailsUrl
        {
            // Unlike InstanceId, assigning DetailsUrl never calls SetValue. It is a plain
            // auto-property marked ReadOnly and has no entry in propertyMapping.
            get;
            set;
        }

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<int> _InstanceId;

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("InstanceId", Key=true)]
        public global::System.Nullable<int> InstanceId
        {
            // Returns the backing field of the key property. It is null until the setter is used.
            get
            {
                return this._InstanceId;
            }
            // SetValue is called before the field is assigned, and the name string matches the
            // attribute and the mapping key.
            set
            {
                this.SetValue("InstanceId", value);
                this._InstanceId = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.String. 
        /// </summary>
        [PropertyAttribute("InstanceUri", ReadOnly=true)]
        public string InstanceUri
        {
            // Same as DetailsUrl: ReadOnly, no SetValue call and no mapping entry.
            get;
            set;
        }
        
        /// <summary>
        /// 
        /// SWQL Type: ValteMex.Orion.Core.Models.Volumes. 
        /// </summary>
        [PropertyAttribute("Volume", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes Volume
        {
            // Independent of _Volume. GetVolume does not assign it.
            get;
            set;
        }
        
        /// <summary>
        /// 
        /// SWQL Type: ValteMex.Orion.Core.Models.Volumes. 
        /// </summary>
        [PropertyAttribute("AssociatedVolume", NavigationPropertyCollection=true)]
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> AssociatedVolume
        {
            // Returns a new list copied from the GetVolume cache on each read, or null before any
            // cache exists.
            get
            {
                List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> _AssociatedVolume = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>(this._Volume);
                if ((_AssociatedVolume != null))
                {
                    return _AssociatedVolume.ToList();
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Replaced wholesale by each GetVolume call.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Volume;

        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> GetVolume(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new ArgumentNullException("ctx");
            }
            // The query filters on this Uri, so an entity without one is rejected before querying.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // Matches Volumes through their ForecastCapacity navigation. ToList makes the result a
            // snapshot.
            List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> retVal = (from p in ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>()
                        where (p.ForecastCapacity.Uri == this.Uri)
                        select p).ToList();
            this._Volume = base.CastCollection<object>(retVal);
            return retVal;
        }

        public VolumesForecastCapacity()
        {
            // Of the 25 keys, only InstanceId has a property declared in this class. DisplayName
            // and InstanceCaption both point at the InstanceCaption column. Every value names a
            // column of dbo.VolumesForecastCapacity.
            propertyMapping = new Dictionary<string,string>() {
                    {"Aavg", "dbo.VolumesForecastCapacity.Aavg"},
                    {"Apeak", "dbo.VolumesForecastCapacity.Apeak"},
                    {"Bavg", "dbo.VolumesForecastCapacity.Bavg"},
                    {"Bpeak", "dbo.VolumesForecastCapacity.Bpeak"},
                    {"CapacityThreshold", "dbo.VolumesForecastCapacity.CapacityThreshold"},
                    {"CriticalThreshold", "dbo.VolumesForecastCapacity.CriticalThreshold"},
                    {"CurrentValue", "dbo.VolumesForecastCapacity.CurrentValue"},
                    {"DaysToCapacityAvg", "dbo.VolumesForecastCapacity.DaysToCapacityAvg"},
                    {"DaysToCapacityPeak", "dbo.VolumesForecastCapacity.DaysToCapacityPeak"},
                    {"DaysToCriticalAvg", "dbo.VolumesForecastCapacity.DaysToCriticalAvg"},
                    {"DaysToCriticalPeak", "dbo.VolumesForecastCapacity.DaysToCriticalPeak"},
                    {"DaysToWarningAvg", "dbo.VolumesForecastCapacity.DaysToWarningAvg"},
                    {"DaysToWarningPeak", "dbo.VolumesForecastCapacity.DaysToWarningPeak"},
                    {"DisplayName", "dbo.VolumesForecastCapacity.InstanceCaption"},
                    {"EntityType", "dbo.VolumesForecastCapacity.EntityType"},
                    {"InstanceCaption", "dbo.VolumesForecastCapacity.InstanceCaption"},
                    {"InstanceId", "dbo.VolumesForecastCapacity.InstanceId"},
                    {"MaxDateTime", "dbo.VolumesForecastCapacity.MaxDateTime"},
                    {"MetricId", "dbo.VolumesForecastCapacity.MetricId"},
                    {"MetricName", "dbo.VolumesForecastCapacity.MetricName"},
                    {"MinDateTime", "dbo.VolumesForecastCapacity.MinDateTime"},
                    {"NodeID", "dbo.VolumesForecastCapacity.NodeID"},
                    {"ThresholdType", "dbo.VolumesForecastCapacity.ThresholdType"},
                    {"Timestamp", "dbo.VolumesForecastCapacity.Timestamp"},
                    {"WarningThreshold", "dbo.VolumesForecastCapacity.WarningThreshold"},
            };
        }
        
        /// <summary>
        /// The type name must match the EntityAttribute value. The instance overload below passes
        /// this.
        /// </summary>
        public static VolumesForecastCapacity Create(SwisContext db, VolumesForecastCapacity entityToCreate)
        {
            return SwisEntity.Create<VolumesForecastCapacity>(db, "Orion.VolumesForecastCapacity", entityToCreate);
        }
        
        public VolumesForecastCapacity Create(SwisContext db)
        {
            return SwisEntity.Create<VolumesForecastCapacity>(db, "Orion.VolumesForecastCapacity", this);
        }

        /// <summary>
        /// Passes only the Uri. The instance form reads by this.Uri and returns a separate result.
        /// </summary>
        public static VolumesForecastCapacity Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<VolumesForecastCapacity>(db, Uri);;
        }
        
        public VolumesForecastCapacity Read(SwisContext db)
        {
            return SwisEntity.Read<VolumesForecastCapacity>(db, this.Uri);;
        }

        /// <summary>
        /// propertySet is optional and is forwarded unchanged.
        /// </summary>
        public static void Update(SwisContext db, VolumesForecastCapacity entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, (entityToUpdate), propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, (this), propertySet);
        }

        public static void Delete(SwisContext db, VolumesForecastCapacity entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// The whole array is forwarded in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, VolumesForecastCapacity[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Models live statistics of a volume, with columns that map onto dbo.Volumes rather than a table
 * of their own. Each nullable counter or measurement has a backing field and a setter that calls
 * SetValue with the property name before storing the value. The constructor builds the
 * name-to-column map, in which several property names differ from their columns. GetVolume loads
 * the Volumes whose Stats link carries this entity's Uri into _Volume, and AssociatedVolume
 * returns copies of that cache. The CRUD members forward to SwisEntity under the type name
 * Orion.VolumesStats.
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
    /// Model classes for Orion.VolumesStats
    /// </summary>
    [EntityAttribute("Orion.VolumesStats")]
    public class VolumesStats : ValteMex.InformationService.Linq.Plugins.OLM.System.ExtensionEntity, ISwisEntity
    {
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<int> _AllocationFailuresThisHour;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("AllocationFailuresThisHour")]
        public global::System.Nullable<int> AllocationFailuresThisHour
        {
            // Returns the stored count, which is null until the setter has been used.
            get
            {
                return this._AllocationFailuresThisHour;
            }
            // This is an int, unlike the double AllocationFailures in the usage history model, so
            // a fractional value cannot be stored. The property name maps to the
            // VolumeAllocationFailuresThisHour column.
            set
            {
                this.SetValue("AllocationFailuresThisHour", value);
                this._AllocationFailuresThisHour = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<int> _AllocationFailuresToday;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("AllocationFailuresToday")]
        public global::System.Nullable<int> AllocationFailuresToday
        {
            get
            {
                return this._AllocationFailuresToday;
            }
            // Maps to VolumeAllocationFailuresToday. The property name and the column name differ,
            // so a rename must update the mapping key, not the column.
            set
            {
                this.SetValue("AllocationFailuresToday", value);
                this._AllocationFailuresToday = value;
            }
        }

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _DiskQueueLength;

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("DiskQueueLength")]
        public global::System.Nullable<double> DiskQueueLength
        {
            get
            {
                return this._DiskQueueLength;
            }
            // No range check is made on any double setter in this class. Negative or NaN values
            // are forwarded and stored exactly as given.
            set
            {
                this.SetValue("DiskQueueLength", value);
                this._DiskQueueLength = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _DiskReads;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("DiskReads")]
        public global::System.Nullable<double> DiskReads
        {
            get
            {
                return this._DiskReads;
            }
            // DiskReads keeps the same name in its property, its attribute and its column.
            set
            {
                this.SetValue("DiskReads", value);
                this._DiskReads = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _DiskTransfer;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("DiskTransfer")]
        public global::System.Nullable<double> DiskTransfer
        {
            get
            {
                return this._DiskTransfer;
            }
            // SetValue always receives the property name, not the column name. The column is
            // resolved only through propertyMapping.
            set
            {
                this.SetValue("DiskTransfer", value);
                this._DiskTransfer = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _DiskWrites;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("DiskWrites")]
        public global::System.Nullable<double> DiskWrites
        {
            get
            {
                return this._DiskWrites;
            }
            // The same order holds here: SetValue first, then the backing field.
            set
            {
                this.SetValue("DiskWrites", value);
                this._DiskWrites = value;
            }
        }

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Single], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<float> _PercentUsed;

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Single], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("PercentUsed")]
        public global::System.Nullable<float> PercentUsed
        {
            // PercentUsed is the only float property in this class. The others are double or int,
            // so values read from it carry single precision.
            get
            {
                return this._PercentUsed;
            }
            // Maps to the VolumePercentUsed column. No 0 to 100 range is enforced, so a value such
            // as 120 is stored as given.
            set
            {
                this.SetValue("PercentUsed", value);
                this._PercentUsed = value;
            }
        }

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _SpaceAvailable;

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("SpaceAvailable")]
        public global::System.Nullable<double> SpaceAvailable
        {
            get
            {
                return this._SpaceAvailable;
            }
            // Maps to VolumeSpaceAvailable. Nothing ties this value to SpaceUsed, so the two can
            // be set independently and need not add up.
            set
            {
                this.SetValue("SpaceAvailable", value);
                this._SpaceAvailable = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _SpaceUsed;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("SpaceUsed")]
        public global::System.Nullable<double> SpaceUsed
        {
            get
            {
                return this._SpaceUsed;
            }
            // Maps to VolumeSpaceUsed and, like SpaceAvailable, is stored without any check
            // against other fields.
            set
            {
                this.SetValue("SpaceUsed", value);
                this._SpaceUsed = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _TotalDiskIOPS;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("TotalDiskIOPS")]
        public global::System.Nullable<double> TotalDiskIOPS
        {
            get
            {
                return this._TotalDiskIOPS;
            }
            // TotalDiskIOPS keeps the same name in the attribute, the SetValue call and the
            // column.
            set
            {
                this.SetValue("TotalDiskIOPS", value);
                this._TotalDiskIOPS = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: ValteMex.Orion.Core.Models.Volumes. 
        /// </summary>
        [PropertyAttribute("Volume", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes Volume
        {
            // An auto-property never filled by GetVolume and separate from the _Volume cache.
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
            // Builds its result from the cache left by the last GetVolume call. It never queries
            // on its own.
            get
            {
                List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> _AssociatedVolume = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>(this._Volume);
                if ((_AssociatedVolume != null))
                {
                    // ToList returns a fresh list, so a caller can modify the result without
                    // changing _Volume.
                    return _AssociatedVolume.ToList();
                }
                else
                {
                    // Callers must expect null here as well as an empty list.
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Null until GetVolume runs. Afterwards it holds that call's result and is replaced, not
        /// merged, on the next call.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Volume;

        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> GetVolume(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new ArgumentNullException("ctx");
            }
            // The filter compares against this Uri, so a null or empty Uri is rejected before any
            // query is sent.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // Matches Volumes through their Stats navigation. ToList runs the query at once; for
            // example, with one matching volume, retVal holds a single entry.
            List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> retVal = (from p in ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>()
                        where (p.Stats.Uri == this.Uri)
                        select p).ToList();
            // Cached only after the query succeeds. An exception above leaves the earlier cache
            // untouched.
            this._Volume = base.CastCollection<object>(retVal);
            return retVal;
        }

        public VolumesStats()
        {
            // There are 12 keys, all pointing at dbo.Volumes columns. Description maps to
            // VolumeType, and neither Description nor VolumeID has a property declared in this
            // class. The AllocationFailures, PercentUsed and Space keys gain a Volume prefix in
            // their column names.
            propertyMapping = new Dictionary<string,string>() {
                    {"AllocationFailuresThisHour", "dbo.Volumes.VolumeAllocationFailuresThisHour"},
                    {"AllocationFailuresToday", "dbo.Volumes.VolumeAllocationFailuresToday"},
                    {"Description", "dbo.Volumes.VolumeType"},
                    {"DiskQueueLength", "dbo.Volumes.DiskQueueLength"},
                    {"DiskReads", "dbo.Volumes.DiskReads"},
                    {"DiskTransfer", "dbo.Volumes.DiskTransfer"},
                    {"DiskWrites", "dbo.Volumes.DiskWrites"},
                    {"PercentUsed", "dbo.Volumes.VolumePercentUsed"},
                    {"SpaceAvailable", "dbo.Volumes.VolumeSpaceAvailable"},
                    {"SpaceUsed", "dbo.Volumes.VolumeSpaceUsed"},
                    {"TotalDiskIOPS", "dbo.Volumes.TotalDiskIOPS"},
                    {"VolumeID", "dbo.Volumes.VolumeID"},
            };
        }
        
        /// <summary>
        /// The type name must equal the EntityAttribute value. The instance overload below passes
        /// this.
        /// </summary>
        public static VolumesStats Create(SwisContext db, VolumesStats entityToCreate)
        {
            return SwisEntity.Create<VolumesStats>(db, "Orion.VolumesStats", entityToCreate);
        }
        
        public VolumesStats Create(SwisContext db)
        {
            return SwisEntity.Create<VolumesStats>(db, "Orion.VolumesStats", this);
        }

        /// <summary>
        /// Reads by an explicit Uri. Only the Uri reaches SwisEntity.Read.
        /// </summary>
        public static VolumesStats Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<VolumesStats>(db, Uri);;
        }
        
        /// <summary>
        /// Uses this.Uri and returns the result without changing this object's fields.
        /// </summary>
        public VolumesStats Read(SwisContext db)
        {
            return SwisEntity.Read<VolumesStats>(db, this.Uri);;
        }

        /// <summary>
        /// propertySet defaults to null and is forwarded unchanged.
        /// </summary>
        public static void Update(SwisContext db, VolumesStats entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, (entityToUpdate), propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, (this), propertySet);
        }

        public static void Delete(SwisContext db, VolumesStats entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Sends the whole array in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, VolumesStats[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Deletes through this instance, so the entity must carry whatever identity
        /// SwisEntity.Delete needs, such as its Uri.
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

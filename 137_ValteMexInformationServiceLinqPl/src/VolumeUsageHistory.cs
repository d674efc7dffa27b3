/*
 * Models one row of volume usage history as a typed entity. Each nullable column has a backing
 * field and a property whose setter calls SetValue with the property name before it stores the new
 * value. The constructor fills propertyMapping so that each property name resolves to a
 * dbo.VolumeUsage column. GetVolume runs a LINQ query through a SwisContext for the Volumes whose
 * VolumeUsageHistory link carries this entity's Uri and keeps the result in _Volume.
 * AssociatedVolume later hands out a copy of that cached list. The Create, Read, Update, Delete
 * and BulkDelete members forward to SwisEntity, in static forms that take an entity and instance
 * forms that act on this.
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
    /// Model classes for Orion.VolumeUsageHistory
    /// </summary>
    [EntityAttribute("Orion.VolumeUsageHistory")]
    public class VolumeUsageHistory : ValteMex.InformationService.Linq.Plugins.OLM.System.StatisticsEntity, ISwisEntity
    {
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _AllocationFailures;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("AllocationFailures")]
        public global::System.Nullable<double> AllocationFailures
        {
            // Returns the backing field and fetches nothing. In this class only the setter assigns
            // the field, so the value is whatever was last set through it, or null if nothing was.
            get
            {
                return this._AllocationFailures;
            }
            // SetValue runs before the field is assigned, so it sees the call while the field
            // still holds the previous value. Every setter in this class keeps that order, and a
            // new property should copy it.
            set
            {
                // The string passed here matches both the PropertyAttribute name and the
                // propertyMapping key. When renaming the property, keep all three identical so the
                // name, the attribute and the column lookup stay in step.
                this.SetValue("AllocationFailures", value);
                this._AllocationFailures = value;
            }
        }

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _AvgDiskUsed;

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("AvgDiskUsed")]
        public global::System.Nullable<double> AvgDiskUsed
        {
            get
            {
                return this._AvgDiskUsed;
            }
            set
            {
                // Same pattern as AllocationFailures: the name string AvgDiskUsed is repeated in
                // the attribute, the SetValue call and the constructor's mapping.
                this.SetValue("AvgDiskUsed", value);
                this._AvgDiskUsed = value;
            }
        }

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.DateTime], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _DateTime;

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.DateTime], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("DateTime")]
        public global::System.Nullable<global::System.DateTime> DateTime
        {
            // Because the class has a member named DateTime, the type is spelled
            // global::System.DateTime so the name cannot bind to this property. The
            // ObservationTimestamp mapping key also points at the same DateTime column.
            get
            {
                return this._DateTime;
            }
            set
            {
                this.SetValue("DateTime", value);
                this._DateTime = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _DiskSize;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("DiskSize")]
        public global::System.Nullable<double> DiskSize
        {
            get
            {
                return this._DiskSize;
            }
            set
            {
                // No range or sign check is made on any of these doubles. A negative or NaN value
                // is passed to SetValue and stored exactly as given.
                this.SetValue("DiskSize", value);
                this._DiskSize = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _MaxDiskUsed;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("MaxDiskUsed")]
        public global::System.Nullable<double> MaxDiskUsed
        {
            get
            {
                return this._MaxDiskUsed;
            }
            set
            {
                this.SetValue("MaxDiskUsed", value);
                this._MaxDiskUsed = value;
            }
        }

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _MinDiskUsed;

        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("MinDiskUsed")]
        public global::System.Nullable<double> MinDiskUsed
        {
            get
            {
                return this._MinDiskUsed;
            }
            set
            {
                this.SetValue("MinDiskUsed", value);
                this._MinDiskUsed = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<int> _NodeID;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("NodeID")]
        public global::System.Nullable<int> NodeID
        {
            get
            {
                return this._NodeID;
            }
            set
            {
                // NodeID and VolumeID are nullable ints, so null is a legal value here. It passes
                // through SetValue like any number.
                this.SetValue("NodeID", value);
                this._NodeID = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<double> _PercentDiskUsed;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Double], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("PercentDiskUsed")]
        public global::System.Nullable<double> PercentDiskUsed
        {
            get
            {
                return this._PercentDiskUsed;
            }
            set
            {
                this.SetValue("PercentDiskUsed", value);
                this._PercentDiskUsed = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        private global::System.Nullable<int> _VolumeID;
        
        /// <summary>
        /// 
        /// SWQL Type: System.Nullable`1[System.Int32], SWQL Nullable: True. 
        /// </summary>
        [PropertyAttribute("VolumeID")]
        public global::System.Nullable<int> VolumeID
        {
            get
            {
                return this._VolumeID;
            }
            set
            {
                this.SetValue("VolumeID", value);
                this._VolumeID = value;
            }
        }
        
        /// <summary>
        /// 
        /// SWQL Type: ValteMex.Orion.Core.Models.Volumes. 
        /// </summary>
        [PropertyAttribute("Volume", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes Volume
        {
            // A plain auto-property with no SetValue call and no link to _Volume. GetVolume never
            // assigns it, so Volume and AssociatedVolume can hold unrelated data.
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
            // Builds its result from the cache that GetVolume fills, not from a query. Reading it
            // never contacts the SwisContext.
            get
            {
                // _Volume keeps its default null until GetVolume has run on this instance. The
                // cast turns the cached object list back into Volumes.
                List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> _AssociatedVolume = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>(this._Volume);
                if ((_AssociatedVolume != null))
                {
                    // ToList creates a new list on each read, so a caller can add to or clear the
                    // result without altering the cached _Volume.
                    return _AssociatedVolume.ToList();
                }
                else
                {
                    // Callers have to handle a null result as well as an empty list.
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Holds the last GetVolume result as plain objects and is the only source AssociatedVolume
        /// reads. Each GetVolume call replaces it rather than merging into it.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Volume;

        /// <summary>
        /// Loads the Volumes linked to this entity, returns them and caches them for
        /// AssociatedVolume. The context must be non-null and this entity must already carry a Uri.
        /// </summary>
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> GetVolume(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new ArgumentNullException("ctx");
            }
            // The query below filters on this Uri, so a null or empty Uri is rejected before any
            // query runs.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // ToList executes the query at once, so retVal is a snapshot taken at call time. For
            // example, if two volumes link to this Uri, both retVal and the cache hold those two
            // entries.
            List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> retVal = (from p in ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>()
                        where (p.VolumeUsageHistory.Uri == this.Uri)
                        select p).ToList();
            // The cache is assigned only after the query has succeeded. An exception from the
            // query therefore leaves the previous cache in place.
            this._Volume = base.CastCollection<object>(retVal);
            return retVal;
        }
        
        /// <summary>
        /// Every new instance builds its own mapping dictionary, assigned to the propertyMapping
        /// member.
        /// </summary>
        public VolumeUsageHistory()
        {
            // Keys are property names and values are dbo.VolumeUsage columns. DateTime and
            // ObservationTimestamp both point at the DateTime column. ObservationTimestamp and
            // Weight have no property declared in this class.
            propertyMapping = new Dictionary<string,string>() {
                    {"AllocationFailures", "dbo.VolumeUsage.AllocationFailures"},
                    {"AvgDiskUsed", "dbo.VolumeUsage.AvgDiskUsed"},
                    {"DateTime", "dbo.VolumeUsage.DateTime"},
                    {"DiskSize", "dbo.VolumeUsage.DiskSize"},
                    {"MaxDiskUsed", "dbo.VolumeUsage.MaxDiskUsed"},
                    {"MinDiskUsed", "dbo.VolumeUsage.MinDiskUsed"},
                    {"NodeID", "dbo.VolumeUsage.NodeID"},
                    {"ObservationTimestamp", "dbo.VolumeUsage.DateTime"},
                    {"PercentDiskUsed", "dbo.VolumeUsage.PercentDiskUsed"},
                    {"VolumeID", "dbo.VolumeUsage.VolumeID"},
                    {"Weight", "dbo.VolumeUsage.Weight"},
            };
        }
        
        /// <summary>
        /// The type name string must stay equal to the EntityAttribute value on the class. The
        /// static form creates the entity it is given, and the instance form below passes this.
        /// </summary>
        public static VolumeUsageHistory Create(SwisContext db, VolumeUsageHistory entityToCreate)
        {
            return SwisEntity.Create<VolumeUsageHistory>(db, "Orion.VolumeUsageHistory", entityToCreate);
        }
        
        public VolumeUsageHistory Create(SwisContext db)
        {
            return SwisEntity.Create<VolumeUsageHistory>(db, "Orion.VolumeUsageHistory", this);
        }

        /// <summary>
        /// Looks up an entity by an explicit Uri. Only the Uri reaches SwisEntity.Read, so no
        /// existing instance is involved.
        /// </summary>
        public static VolumeUsageHistory Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<VolumeUsageHistory>(db, Uri);;
        }
        
        /// <summary>
        /// Uses this.Uri but does not change this object's fields. The caller has to use the
        /// returned entity.
        /// </summary>
        public VolumeUsageHistory Read(SwisContext db)
        {
            return SwisEntity.Read<VolumeUsageHistory>(db, this.Uri);;
        }

        /// <summary>
        /// propertySet defaults to null and is passed through unchanged. How SwisEntity.Update
        /// treats null or a partial set is decided there, not here.
        /// </summary>
        public static void Update(SwisContext db, VolumeUsageHistory entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, (entityToUpdate), propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, (this), propertySet);
        }

        public static void Delete(SwisContext db, VolumeUsageHistory entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Forwards the whole array in a single call rather than deleting each entity here.
        /// </summary>
        public static void BulkDelete(SwisContext db, VolumeUsageHistory[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

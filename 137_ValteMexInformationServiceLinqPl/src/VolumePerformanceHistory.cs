/*
 * Represents one Orion.VolumePerformanceHistory sample built on StatisticsEntity, whose minimum,
 * average and maximum disk readings map to columns of dbo.VolumePerformance. Scalar setters push
 * each value through SetValue before storing it. Related volumes are fetched on demand: GetVolume
 * queries Orion.Volumes whose VolumePerformanceHistory Uri equals this object's Uri and caches the
 * list in _Volume. AssociatedVolume then returns a fresh copy of that cache, so it stays empty of
 * content until GetVolume has run. The remaining methods forward create, read, update and delete
 * to SwisEntity under the Orion.VolumePerformanceHistory name.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion{
    [EntityAttribute("Orion.VolumePerformanceHistory")]
    public class VolumePerformanceHistory: StatisticsEntity, ValteMex.InformationService.Linq.ISwisEntity {
        
        
        /// <summary>
        /// Replaces whatever mapping base() set with 17 entries. Two keys, DateTime and
        /// ObservationTimestamp, point at the same dbo.VolumePerformance.DateTime column.
        /// ObservationTimestamp and Weight have keys here but no property declared in this class.
        /// </summary>
        public VolumePerformanceHistory() : 
                base() {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>() { 
                    { "AvgDiskQueueLength", "dbo.VolumePerformance.AvgDiskQueueLength" }, 
                    { "AvgDiskReads", "dbo.VolumePerformance.AvgDiskReads" }, 
                    { "AvgDiskTransfer", "dbo.VolumePerformance.AvgDiskTransfer" }, 
                    { "AvgDiskWrites", "dbo.VolumePerformance.AvgDiskWrites" }, 
                    { "DateTime", "dbo.VolumePerformance.DateTime" }, 
                    { "MaxDiskQueueLength", "dbo.VolumePerformance.MaxDiskQueueLength" }, 
                    { "MaxDiskReads", "dbo.VolumePerformance.MaxDiskReads" }, 
                    { "MaxDiskTransfer", "dbo.VolumePerformance.MaxDiskTransfer" }, 
                    { "MaxDiskWrites", "dbo.VolumePerformance.MaxDiskWrites" }, 
                    { "MinDiskQueueLength", "dbo.VolumePerformance.MinDiskQueueLength" }, 
                    { "MinDiskReads", "dbo.VolumePerformance.MinDiskReads" }, 
                    { "MinDiskTransfer", "dbo.VolumePerformance.MinDiskTransfer" }, 
                    { "MinDiskWrites", "dbo.VolumePerformance.MinDiskWrites" }, 
                    { "NodeID", "dbo.VolumePerformance.NodeID" }, 
                    { "ObservationTimestamp", "dbo.VolumePerformance.DateTime" }, 
                    { "VolumeID", "dbo.VolumePerformance.VolumeID" }, 
                    { "Weight", "dbo.VolumePerformance.Weight" }};
        }
        
        /// <summary>
        /// Nullable&lt;double&gt; starts as null rather than 0.0, so an unset reading differs from
        /// a zero reading. All twelve Min, Avg and Max disk fields use this type.
        /// </summary>
        private global::System.Nullable<double> _AvgDiskQueueLength;
        
        [PropertyAttribute("AvgDiskQueueLength")]
        public global::System.Nullable<double> AvgDiskQueueLength {
            get {
                return this._AvgDiskQueueLength;
            }
            // SetValue is called first, so if it throws, the backing field keeps its previous
            // value. Every scalar setter in this class follows the same order and passes its
            // mapping key.
            set {
                this.SetValue("AvgDiskQueueLength", value);
                this._AvgDiskQueueLength = value;
            }
        }
        
        private global::System.Nullable<double> _AvgDiskReads;
        
        [PropertyAttribute("AvgDiskReads")]
        public global::System.Nullable<double> AvgDiskReads {
            get {
                return this._AvgDiskReads;
            }
            set {
                this.SetValue("AvgDiskReads", value);
                this._AvgDiskReads = value;
            }
        }
        
        private global::System.Nullable<double> _AvgDiskTransfer;
        
        [PropertyAttribute("AvgDiskTransfer")]
        public global::System.Nullable<double> AvgDiskTransfer {
            get {
                return this._AvgDiskTransfer;
            }
            set {
                this.SetValue("AvgDiskTransfer", value);
                this._AvgDiskTransfer = value;
            }
        }
        
        private global::System.Nullable<double> _AvgDiskWrites;
        
        [PropertyAttribute("AvgDiskWrites")]
        public global::System.Nullable<double> AvgDiskWrites {
            get {
                return this._AvgDiskWrites;
            }
            set {
                this.SetValue("AvgDiskWrites", value);
                this._AvgDiskWrites = value;
            }
        }
        
        /// <summary>
        /// Inside this class a bare DateTime names this property, so the type must be written as
        /// global::System.DateTime, as in this declaration.
        /// </summary>
        private global::System.Nullable<global::System.DateTime> _DateTime;
        
        [PropertyAttribute("DateTime")]
        public global::System.Nullable<global::System.DateTime> DateTime {
            get {
                return this._DateTime;
            }
            set {
                this.SetValue("DateTime", value);
                this._DateTime = value;
            }
        }
        
        private global::System.Nullable<double> _MaxDiskQueueLength;
        
        [PropertyAttribute("MaxDiskQueueLength")]
        public global::System.Nullable<double> MaxDiskQueueLength {
            get {
                return this._MaxDiskQueueLength;
            }
            set {
                this.SetValue("MaxDiskQueueLength", value);
                this._MaxDiskQueueLength = value;
            }
        }
        
        private global::System.Nullable<double> _MaxDiskReads;
        
        [PropertyAttribute("MaxDiskReads")]
        public global::System.Nullable<double> MaxDiskReads {
            get {
                return this._MaxDiskReads;
            }
            set {
                this.SetValue("MaxDiskReads", value);
                this._MaxDiskReads = value;
            }
        }
        
        private global::System.Nullable<double> _MaxDiskTransfer;
        
        [PropertyAttribute("MaxDiskTransfer")]
        public global::System.Nullable<double> MaxDiskTransfer {
            get {
                return this._MaxDiskTransfer;
            }
            set {
                this.SetValue("MaxDiskTransfer", value);
                this._MaxDiskTransfer = value;
            }
        }
        
        private global::System.Nullable<double> _MaxDiskWrites;
        
        [PropertyAttribute("MaxDiskWrites")]
        public global::System.Nullable<double> MaxDiskWrites {
            get {
                return this._MaxDiskWrites;
            }
            set {
                this.SetValue("MaxDiskWrites", value);
                this._MaxDiskWrites = value;
            }
        }
        
        private global::System.Nullable<double> _MinDiskQueueLength;
        
        [PropertyAttribute("MinDiskQueueLength")]
        public global::System.Nullable<double> MinDiskQueueLength {
            get {
                return this._MinDiskQueueLength;
            }
            set {
                this.SetValue("MinDiskQueueLength", value);
                this._MinDiskQueueLength = value;
            }
        }
        
        private global::System.Nullable<double> _MinDiskReads;
        
        [PropertyAttribute("MinDiskReads")]
        public global::System.Nullable<double> MinDiskReads {
            get {
                return this._MinDiskReads;
            }
            set {
                this.SetValue("MinDiskReads", value);
                this._MinDiskReads = value;
            }
        }
        
        private global::System.Nullable<double> _MinDiskTransfer;
        
        [PropertyAttribute("MinDiskTransfer")]
        public global::System.Nullable<double> MinDiskTransfer {
            get {
                return this._MinDiskTransfer;
            }
            set {
                this.SetValue("MinDiskTransfer", value);
                this._MinDiskTransfer = value;
            }
        }
        
        private global::System.Nullable<double> _MinDiskWrites;
        
        [PropertyAttribute("MinDiskWrites")]
        public global::System.Nullable<double> MinDiskWrites {
            get {
                return this._MinDiskWrites;
            }
            set {
                this.SetValue("MinDiskWrites", value);
                this._MinDiskWrites = value;
            }
        }
        
        /// <summary>
        /// NodeID and VolumeID are plain nullable ints. Nothing in this class uses VolumeID when
        /// fetching related volumes; GetVolume filters by Uri instead.
        /// </summary>
        private global::System.Nullable<int> _NodeID;
        
        [PropertyAttribute("NodeID")]
        public global::System.Nullable<int> NodeID {
            get {
                return this._NodeID;
            }
            set {
                this.SetValue("NodeID", value);
                this._NodeID = value;
            }
        }
        
        private global::System.Nullable<int> _VolumeID;
        
        [PropertyAttribute("VolumeID")]
        public global::System.Nullable<int> VolumeID {
            get {
                return this._VolumeID;
            }
            set {
                this.SetValue("VolumeID", value);
                this._VolumeID = value;
            }
        }
        
        /// <summary>
        /// Volume is an auto-property that is separate from the _Volume field despite the name.
        /// Nothing in this class assigns it, GetVolume included.
        /// </summary>
        [PropertyAttribute("Volume", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes Volume {
            get;
            set;
        }
        
        /// <summary>
        /// Holds the last GetVolume result as List&lt;object&gt;. It stays at its default of null
        /// until GetVolume runs, and AssociatedVolume is the only reader.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Volume;
        
        /// <summary>
        /// The getter casts _Volume back to Volumes and copies it with ToList, so adding to or
        /// removing from the returned list leaves the cache unchanged. It returns null when
        /// CastCollection yields null.
        /// </summary>
        [PropertyAttribute("AssociatedVolume", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> AssociatedVolume {
            get {
                global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> items = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>(this._Volume);
                if ((items != null)) {
                    return global::System.Linq.Enumerable.ToList(items);
                }
                return null;
            }
        }
        
        /// <summary>
        /// Requires a non-null context and a non-empty Uri. An empty Uri also raises
        /// ArgumentNullException with parameter name "Uri", not an ArgumentException.
        /// </summary>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> GetVolume(ValteMex.InformationService.Linq.SwisContext ctx) {
            if ((ctx == null)) {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri)) {
                throw new global::System.ArgumentNullException("Uri");
            }
            // ToList runs the query immediately, reading this.Uri at that moment. A Volumes row is
            // kept when its VolumePerformanceHistory.Uri equals this object's Uri; for example,
            // with this.Uri set to U, only volumes whose related history Uri is U come back.
            global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes> results = global::System.Linq.Enumerable.ToList(global::System.Linq.Queryable.Where(ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Volumes>(), p => (p.VolumePerformanceHistory.Uri == this.Uri)));
            // Overwrites any earlier cache, so AssociatedVolume reflects only the most recent
            // GetVolume call. The caller receives the uncast results list.
            this._Volume = this.CastCollection<object>(results);
            return results;
        }
        
        /// <summary>
        /// The entity name literal must match the EntityAttribute string on this class.
        /// </summary>
        public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory Create(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory entityToCreate) {
            return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory>(db, "Orion.VolumePerformanceHistory", entityToCreate);
        }
        
        /// <summary>
        /// Equivalent to the static Create with this as entityToCreate.
        /// </summary>
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory Create(ValteMex.InformationService.Linq.SwisContext db) {
            return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory>(db, "Orion.VolumePerformanceHistory", this);
        }
        
        public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory Read(ValteMex.InformationService.Linq.SwisContext db, string Uri) {
            return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory>(db, Uri);
        }
        
        /// <summary>
        /// Reads by this object's Uri. The cached _Volume and the Volume property are not touched.
        /// </summary>
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory Read(ValteMex.InformationService.Linq.SwisContext db) {
            return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory>(db, this.Uri);
        }
        
        /// <summary>
        /// propertySet defaults to null and is forwarded unchanged.
        /// </summary>
        public static void Update(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory entityToUpdate, string[] propertySet=null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(ValteMex.InformationService.Linq.SwisContext db, string[] propertySet=null) {
            SwisEntity.Update(db, this, propertySet);
        }
        
        public static void Delete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Deletes the whole array through one SwisEntity.BulkDelete call.
        /// </summary>
        public static void BulkDelete(ValteMex.InformationService.Linq.SwisContext db, ValteMex.InformationService.Linq.Plugins.OLM.Orion.VolumePerformanceHistory[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Equivalent to the static Delete with this as entityToDelete.
        /// </summary>
        public void Delete(ValteMex.InformationService.Linq.SwisContext db) {
            SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Maps the Orion.ForecastCapacity entity onto a typed object: forecast figures, thresholds, dates
 * and instance identity, each kept in a nullable field. Every scalar setter calls SetValue with
 * its property name before storing the field. GetForecastMetrics queries the related
 * ForecastMetrics through a SwisContext and caches them in a private list.
 * AssociatedForecastMetrics only reads that cached list back, so it has content only after
 * GetForecastMetrics has run. The create, read, update and delete routines come in static and
 * instance pairs, and each pair forwards to the same SwisEntity call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    /// <summary>
    /// The name in this attribute is the same string that Create passes to SwisEntity below, so a
    /// rename has to change both places.
    /// </summary>
    [Entity("Orion.ForecastCapacity")]
    public class ForecastCapacity: Entity, ISwisEntity
    {
        #region Store Properties

        /// <summary>
        /// Every scalar backing field is nullable, so a value that was never set stays null instead
        /// of taking a default such as 0 or DateTime.MinValue.
        /// </summary>
        private double? _Aavg;
        private double? _Apeak;
        private double? _Bavg;
        private double? _Bpeak;
        private double? _CapacityThreshold;
        private double? _CriticalThreshold;
        private double? _CurrentValue;
        private double? _DaysToCapacityAvg;
        private double? _DaysToCapacityPeak;
        private double? _DaysToCriticalAvg;
        private double? _DaysToCriticalPeak;
        private double? _DaysToWarningAvg;
        private double? _DaysToWarningPeak;
        private string _DetailsUrl;
        private string _EntityType;
        private string _InstanceCaption;
        private int? _InstanceId;
        private string _InstanceUri;
        private DateTime? _MaxDateTime;
        private int? _MetricId;
        private string _MetricName;
        private DateTime? _MinDateTime;
        private int? _NodeID;
        private int? _ThresholdType;
        private DateTime? _Timestamp;
        private double? _WarningThreshold;
        /// <summary>
        /// In this file only GetForecastMetrics assigns this list, so it stays null until that
        /// method has been called.
        /// </summary>
        private List<object> _ForecastMetrics;

        #endregion

        public ForecastCapacity()
        {
            // The mapping is created with no entries, so no property here has a column path; the
            // other entities in this document list their dbo table columns instead.
            this.propertyMapping = new Dictionary<string, string>
            {
            }; 
        }

        #region Exposed Properties

        /// <summary>
        /// Each setter passes SetValue the same string as its Property attribute and then stores
        /// the field, so the two names stay in step.
        /// </summary>
        [Property("Aavg", Key=false)]
        public double? Aavg { get { return _Aavg; } set { SetValue("Aavg", value); _Aavg = value; } }
        [Property("Apeak", Key=false)]
        public double? Apeak { get { return _Apeak; } set { SetValue("Apeak", value); _Apeak = value; } }
        [Property("Bavg", Key=false)]
        public double? Bavg { get { return _Bavg; } set { SetValue("Bavg", value); _Bavg = value; } }
        [Property("Bpeak", Key=false)]
        public double? Bpeak { get { return _Bpeak; } set { SetValue("Bpeak", value); _Bpeak = value; } }
        [Property("CapacityThreshold", Key=false)]
        public double? CapacityThreshold { get { return _CapacityThreshold; } set { SetValue("CapacityThreshold", value); _CapacityThreshold = value; } }
        [Property("CriticalThreshold", Key=false)]
        public double? CriticalThreshold { get { return _CriticalThreshold; } set { SetValue("CriticalThreshold", value); _CriticalThreshold = value; } }
        [Property("CurrentValue", Key=false)]
        public double? CurrentValue { get { return _CurrentValue; } set { SetValue("CurrentValue", value); _CurrentValue = value; } }
        [Property("DaysToCapacityAvg", Key=false)]
        public double? DaysToCapacityAvg { get { return _DaysToCapacityAvg; } set { SetValue("DaysToCapacityAvg", value); _DaysToCapacityAvg = value; } }
        [Property("DaysToCapacityPeak", Key=false)]
        public double? DaysToCapacityPeak { get { return _DaysToCapacityPeak; } set { SetValue("DaysToCapacityPeak", value); _DaysToCapacityPeak = value; } }
        [Property("DaysToCriticalAvg", Key=false)]
        public double? DaysToCriticalAvg { get { return _DaysToCriticalAvg; } set { SetValue("DaysToCriticalAvg", value); _DaysToCriticalAvg = value; } }
        [Property("DaysToCriticalPeak", Key=false)]
        public double? DaysToCriticalPeak { get { return _DaysToCriticalPeak; } set { SetValue("DaysToCriticalPeak", value); _DaysToCriticalPeak = value; } }
        [Property("DaysToWarningAvg", Key=false)]
        public double? DaysToWarningAvg { get { return _DaysToWarningAvg; } set { SetValue("DaysToWarningAvg", value); _DaysToWarningAvg = value; } }
        [Property("DaysToWarningPeak", Key=false)]
        public double? DaysToWarningPeak { get { return _DaysToWarningPeak; } set { SetValue("DaysToWarningPeak", value); _DaysToWarningPeak = value; } }
        [Property("DetailsUrl", Key=false)]
        public string DetailsUrl { get { return _DetailsUrl; } set { SetValue("DetailsUrl", value); _DetailsUrl = value; } }
        /// <summary>
        /// EntityType, InstanceId and MetricId are the only members marked Key=true, so together
        /// they form the entity's key.
        /// </summary>
        [Property("EntityType", Key=true)]
        public string EntityType { get { return _EntityType; } set { SetValue("EntityType", value); _EntityType = value; } }
        [Property("InstanceCaption", Key=false)]
        public string InstanceCaption { get { return _InstanceCaption; } set { SetValue("InstanceCaption", value); _InstanceCaption = value; } }
        [Property("InstanceId", Key=true)]
        public int? InstanceId { get { return _InstanceId; } set { SetValue("InstanceId", value); _InstanceId = value; } }
        [Property("InstanceUri", Key=false)]
        public string InstanceUri { get { return _InstanceUri; } set { SetValue("InstanceUri", value); _InstanceUri = value; } }
        [Property("MaxDateTime", Key=false)]
        public DateTime? MaxDateTime { get { return _MaxDateTime; } set { SetValue("MaxDateTime", value); _MaxDateTime = value; } }
        [Property("MetricId", Key=true)]
        public int? MetricId { get { return _MetricId; } set { SetValue("MetricId", value); _MetricId = value; } }
        [Property("MetricName", Key=false)]
        public string MetricName { get { return _MetricName; } set { SetValue("MetricName", value); _MetricName = value; } }
        [Property("MinDateTime", Key=false)]
        public DateTime? MinDateTime { get { return _MinDateTime; } set { SetValue("MinDateTime", value); _MinDateTime = value; } }
        [Property("NodeID", Key=false)]
        public int? NodeID { get { return _NodeID; } set { SetValue("NodeID", value); _NodeID = value; } }
        [Property("ThresholdType", Key=false)]
        public int? ThresholdType { get { return _ThresholdType; } set { SetValue("ThresholdType", value); _ThresholdType = value; } }
        [Property("Timestamp", Key=false)]
        public DateTime? Timestamp { get { return _Timestamp; } set { SetValue("Timestamp", value); _Timestamp = value; } }
        [Property("WarningThreshold", Key=false)]
        public double? WarningThreshold { get { return _WarningThreshold; } set { SetValue("WarningThreshold", value); _WarningThreshold = value; } }
        /// <summary>
        /// This single navigation property is a plain auto-property; unlike the scalar setters it
        /// does not call SetValue.
        /// </summary>
        [Property("ForecastMetrics", NavigationProperty = true)]
        public ForecastMetrics ForecastMetrics { get; set; }
        [Property("AssociatedForecastMetrics", NavigationPropertyCollection=true)]
        public List<ForecastMetrics> AssociatedForecastMetrics
        {
            get
            {
                // The cached List<object> is converted back to ForecastMetrics on every read; no
                // query runs here.
                var events = this.CastCollection<ForecastMetrics>(_ForecastMetrics);
                // When CastCollection gives null, the getter returns null rather than an empty
                // list. Otherwise ToList builds a new list, so adding to the result leaves the
                // cached field unchanged.
                return events == null ? null : events.ToList();
            }
        }

        public List<ForecastMetrics> GetForecastMetrics(SwisContext ctx)
        {
            // The context is checked first, so a null ctx throws before the Uri is looked at.
            if (ctx == null) { throw new ArgumentNullException("ctx"); }

            // An empty Uri is rejected the same way as a null one, and the exception names "Uri"
            // even though Uri is a property, not a parameter.
            if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }

            // Selects the ForecastMetrics whose ForecastCapacity navigation has this entity's Uri;
            // ToList runs the query at once rather than deferring it.
            List<ForecastMetrics> results = ctx.Entity<ForecastMetrics>().Where(p => p.ForecastCapacity.Uri == Uri).ToList();
            // Each call replaces the earlier cache with the new results, so
            // AssociatedForecastMetrics always shows the latest fetch.
            this._ForecastMetrics = this.CastCollection<object>(results);
            return results;
        }


        #endregion
        #region Create/Read/Update/Delete Routines

        /* 
         * Creates a new record on the Database and this entity
         */
        public static ForecastCapacity Create(SwisContext db, ForecastCapacity entityToCreate)
        {
            // The caller's entity is handed over together with the fixed entity name, and whatever
            // SwisEntity returns is passed straight back.
            return SwisEntity.Create<ForecastCapacity>(db, "Orion.ForecastCapacity", entityToCreate);
        }
        /* 
         * Creates a new record on the Database using this entity
         */
        public new ForecastCapacity Create(SwisContext db)
        {
            // Same as the static Create, but this instance is sent as the entity to create.
            return SwisEntity.Create<ForecastCapacity>(db, "Orion.ForecastCapacity", this);
        }

        /* 
         * Reads data into a new instance of this entity
         */
        public static ForecastCapacity Read(SwisContext db, string Uri)
        {
            // The caller supplies the Uri, so no instance of this class is needed.
            return SwisEntity.Read<ForecastCapacity>(db, Uri);
        }
        /* 
         * Reads data for the Uri of this entity into a new instance
         */
        public new ForecastCapacity Read(SwisContext db)
        {
            // Uses this instance's own Uri property, so it must be set before the call.
            return SwisEntity.Read<ForecastCapacity>(db, Uri);
        }

        /* 
         * Updates a record in the database using the values in the entity supplied
         */
        public static void Update(SwisContext db, ForecastCapacity entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is the default and is forwarded unchanged; choosing which
            // properties to write is left to SwisEntity.Update.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /* 
         * Updates a record in the database using the values in entity
         */
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            // Forwards this instance and the optional property list to the same SwisEntity.Update
            // call as the static version.
            SwisEntity.Update(db, this, propertySet);
        }

        /* 
         * Deletes a record in the database that matches the Uri supplied in the supplied entity
         */
        public static void Delete(SwisContext db, ForecastCapacity entityToDelete)
        {
            // The entity is passed whole; the Uri inside it is what identifies the record to
            // SwisEntity.Delete.
            SwisEntity.Delete(db, entityToDelete);
        }
		
		/*
         * Batch Deletes a group of records in the database using the values in entities
         */
        public static void BulkDelete(SwisContext db, ForecastCapacity[] entitiesToDelete)
        {
            // The whole array is sent in one SwisEntity.BulkDelete call rather than one Delete
            // call per element.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		
        /* 
         * Deletes a record in the database that matches the Uri supplied in entity
         */
        public new void Delete(SwisContext db)
        {
            // Same as the static Delete, but with this instance as the target.
            SwisEntity.Delete(db, this);
        }

        #endregion
    }
}

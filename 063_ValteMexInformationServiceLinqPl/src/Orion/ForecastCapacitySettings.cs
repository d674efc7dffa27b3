using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    /// <summary>
    /// Settings entity for Orion.ForecastCapacitySettings, keyed by InstanceId and MetricId, the
    /// same pair that forms part of the ForecastCapacity key.
    /// </summary>
    [Entity("Orion.ForecastCapacitySettings")]
    public class ForecastCapacitySettings: Entity, ISwisEntity
    {
        #region Store Properties

        /// <summary>
        /// The thresholds here are int, while ForecastCapacity holds its thresholds as double.
        /// </summary>
        private int? _CapacityThreshold;
        private int? _CriticalThreshold;
        private bool? _Enabled;
        private int? _InstanceId;
        private int? _MetricId;
        private bool? _UsePeakValues;
        private int? _WarningThreshold;

        #endregion

        public ForecastCapacitySettings()
        {
            // Every property is mapped to a ForecastCapacitySettings column, including the two key
            // properties.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"CapacityThreshold", "dbo.ForecastCapacitySettings.CapacityThreshold" },
                {"CriticalThreshold", "dbo.ForecastCapacitySettings.CriticalThreshold" },
                {"Enabled", "dbo.ForecastCapacitySettings.Enabled" },
                {"InstanceId", "dbo.ForecastCapacitySettings.InstanceId" },
                {"MetricId", "dbo.ForecastCapacitySettings.MetricId" },
                {"UsePeakValues", "dbo.ForecastCapacitySettings.UsePeakValues" },
                {"WarningThreshold", "dbo.ForecastCapacitySettings.WarningThreshold" }
            }; 
        }

        #region Exposed Properties

        [Property("CapacityThreshold", Key=false)]
        public int? CapacityThreshold { get { return _CapacityThreshold; } set { SetValue("CapacityThreshold", value); _CapacityThreshold = value; } }
        [Property("CriticalThreshold", Key=false)]
        public int? CriticalThreshold { get { return _CriticalThreshold; } set { SetValue("CriticalThreshold", value); _CriticalThreshold = value; } }
        [Property("Enabled", Key=false)]
        public bool? Enabled { get { return _Enabled; } set { SetValue("Enabled", value); _Enabled = value; } }
        /// <summary>
        /// InstanceId and MetricId together pick out one settings record.
        /// </summary>
        [Property("InstanceId", Key=true)]
        public int? InstanceId { get { return _InstanceId; } set { SetValue("InstanceId", value); _InstanceId = value; } }
        [Property("MetricId", Key=true)]
        public int? MetricId { get { return _MetricId; } set { SetValue("MetricId", value); _MetricId = value; } }
        /// <summary>
        /// Enabled and UsePeakValues are nullable bools, so null is kept apart from false.
        /// </summary>
        [Property("UsePeakValues", Key=false)]
        public bool? UsePeakValues { get { return _UsePeakValues; } set { SetValue("UsePeakValues", value); _UsePeakValues = value; } }
        [Property("WarningThreshold", Key=false)]
        public int? WarningThreshold { get { return _WarningThreshold; } set { SetValue("WarningThreshold", value); _WarningThreshold = value; } }


        #endregion

        #region Create/Read/Update/Delete Routines

        /* 
         * Creates a new record on the Database and this entity
         */
        public static ForecastCapacitySettings Create(SwisContext db, ForecastCapacitySettings entityToCreate)
        {
            // The type name string has to match the Entity attribute on the class.
            return SwisEntity.Create<ForecastCapacitySettings>(db, "Orion.ForecastCapacitySettings", entityToCreate);
        }
        /* 
         * Creates a new record on the Database using this entity
         */
        public new ForecastCapacitySettings Create(SwisContext db)
        {
            return SwisEntity.Create<ForecastCapacitySettings>(db, "Orion.ForecastCapacitySettings", this);
        }

        /* 
         * Reads data into a new instance of this entity
         */
        public static ForecastCapacitySettings Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ForecastCapacitySettings>(db, Uri);
        }
        /* 
         * Reads data for the Uri of this entity into a new instance
         */
        public new ForecastCapacitySettings Read(SwisContext db)
        {
            // Reads by this instance's Uri into a new instance.
            return SwisEntity.Read<ForecastCapacitySettings>(db, Uri);
        }

        /* 
         * Updates a record in the database using the values in the entity supplied
         */
        public static void Update(SwisContext db, ForecastCapacitySettings entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet leaves the choice of written properties to SwisEntity.Update.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /* 
         * Updates a record in the database using the values in entity
         */
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /* 
         * Deletes a record in the database that matches the Uri supplied in the supplied entity
         */
        public static void Delete(SwisContext db, ForecastCapacitySettings entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
		
		/*
         * Batch Deletes a group of records in the database using the values in entities
         */
        public static void BulkDelete(SwisContext db, ForecastCapacitySettings[] entitiesToDelete)
        {
            // Deletes all the given settings records in one bulk call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		
        /* 
         * Deletes a record in the database that matches the Uri supplied in entity
         */
        public new void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion
    }
}

using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.System
{
    /// <summary>
    /// SwisEntityMapper<EntityTypeStatistics> Map
    /// </summary>
    [EntityAttribute("System.EntityTypeStatistics")]
    public class EntityTypeStatistics : Entity
    {
        /// <summary>
        /// SwisEntityMapper<EntityTypeStatistics> Map.ctor
        /// </summary>
        public EntityTypeStatistics() 
        {
            // Maps EntityName and TotalRowCount to "System.EntityTypeStatistics." fields,
            // replacing the mapping assigned in Entity's constructor.
            propertyMapping = new Dictionary<string, string> {{"EntityName", "System.EntityTypeStatistics.EntityName"},
            {"TotalRowCount", "System.EntityTypeStatistics.TotalRowCount"}
            };
        }

        #region properies
        /// <summary>
        /// Key = true makes EntityName the identifying field. There is one statistics record per
        /// entity name.
        /// </summary>
        private string _EntityName;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.EntityTypeStatistics.EntityName Field EntityName
        /// </summary>
        [PropertyAttribute("EntityName", Key = true)]
        public string EntityName
        {
            get
            {
                return _EntityName;
            }

            set
            {
                SetValue("EntityName", value);
                _EntityName = value;
            }
        }

        /// <summary>
        /// This is nullable, so a missing count reads as null instead of 0.
        /// </summary>
        private long? _TotalRowCount;
        /// <summary>
        /// Property ValteMex.InformationService.Linq.Plugins.OLM.System.EntityTypeStatistics.TotalRowCount Field TotalRowCount
        /// </summary>
        [PropertyAttribute("TotalRowCount")]
        public long? TotalRowCount
        {
            get
            {
                return _TotalRowCount;
            }

            set
            {
                // The SetValue key must equal the attribute and mapping key "TotalRowCount".
                SetValue("TotalRowCount", value);
                _TotalRowCount = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// SwisEntity.Create<EntityTypeStatistics> ondemand method
        /// Create a new EntityTypeStatistics and return a reference to the created entity
        /// </summary>
        public static EntityTypeStatistics Create(SwisContext db, EntityTypeStatistics entityToCreate)
        {
            // The type name must match the EntityAttribute on this class.
            return SwisEntity.Create<EntityTypeStatistics>(db, "System.EntityTypeStatistics", entityToCreate);
        }

        /// <summary>
        /// SwisEntity.Create<EntityTypeStatistics> method
        /// Create a new EntityTypeStatistics and return a reference to the created entity
        /// </summary>
        public EntityTypeStatistics Create(SwisContext db)
        {
            // Creates the record from this instance's values.
            return SwisEntity.Create<EntityTypeStatistics>(db, "System.EntityTypeStatistics", this);
        }
        /// <summary>
        /// SwisEntity.Read<EntityTypeStatistics> ondemand method
        /// Reads a EntityTypeStatistics and returns it as a SwisEntityMapper.System.EntityTypeStatistics mapped object.
        /// </summary>
        public static EntityTypeStatistics Read(SwisContext db, string Uri)
        {
            // The Uri parameter shadows the inherited property of the same name.
            return SwisEntity.Read<EntityTypeStatistics>(db, Uri);
        }

        /// <summary>
        /// SwisEntity.Read<EntityTypeStatistics> method
        /// Reads a EntityTypeStatistics and returns it as a SwisEntityMapper.System.EntityTypeStatistics mapped object.
        /// </summary>
        public EntityTypeStatistics Read(SwisContext db)
        {
            // Returns a freshly read object. This instance is not changed.
            return SwisEntity.Read<EntityTypeStatistics>(db, Uri);
        }
        /// <summary>
        /// SwisEntity.Update<EntityTypeStatistics> ondemand method
        /// Updates a EntityTypeStatistics with values from a given object
        /// </summary>
        public static void Update(SwisContext db, EntityTypeStatistics entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet is forwarded as is.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// SwisEntity.Update<EntityTypeStatistics> method
        /// Updates a EntityTypeStatistics with values from a given object
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// SwisEntity.Delete<EntityTypeStatistics> ondemand method
        /// Deletes a EntityTypeStatistics with values from a given object
        /// </summary>
        public static void Delete(SwisContext db, EntityTypeStatistics entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// SwisEntity.BulkDelete<EntityTypeStatistics> ondemand method
        /// Deletes multiple EntityTypeStatistics with values from a given object
        /// </summary>
        public static void BulkDelete(SwisContext db, EntityTypeStatistics[] entitiesToDelete)
        {
            // Deletes the whole array in one call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// SwisEntity.Delete<EntityTypeStatistics> method
        /// Deletes a EntityTypeStatistics with values from a given object
        /// </summary>
        public void Delete(SwisContext db)
        {
            // Deletes the record described by this instance.
            SwisEntity.Delete(db, this);
        }
        #endregion methods
    }
}

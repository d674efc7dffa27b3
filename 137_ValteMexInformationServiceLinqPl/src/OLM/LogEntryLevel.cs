using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    /// <summary>
    /// This class represents Orion.OLM.LogEntryLevel entity.
    /// </summary>
    [EntityAttribute("Orion.OLM.LogEntryLevel")]
    public class LogEntryLevel: ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        private string _Level;
        private string _LevelKey;
        private Nullable<int> _LogEntryLevelID;
        
        public LogEntryLevel()
        {
            // Level maps to the DisplayName column and LevelKey to the Name column of
            // OrionLog_LogEntryLevel. LogEntry uses the same two mappings, so both classes show
            // the same text for a given level.
            propertyMapping = new Dictionary<string, string>() {{"Level","dbo.OrionLog_LogEntryLevel.DisplayName"},{"LevelKey","dbo.OrionLog_LogEntryLevel.Name"},{"LogEntryLevelID","dbo.OrionLog_LogEntryLevel.LogEntryLevelID"}};
        }
        
        /// <summary>
        /// Gets or sets Level property.
        /// </summary>
        [PropertyAttribute("Level")]
        public string Level
        {
            get { return _Level; }
            set {
                // The change is recorded under "Level" before the field is assigned, and that name
                // must stay the same as the key in propertyMapping.
                SetValue("Level", value);
                _Level = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LevelKey property.
        /// </summary>
        [PropertyAttribute("LevelKey")]
        public string LevelKey
        {
            get { return _LevelKey; }
            set {
                SetValue("LevelKey", value);
                _LevelKey = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LogEntryLevelID property.
        /// </summary>
        [PropertyAttribute("LogEntryLevelID", Key = true)]
        public Nullable<int> LogEntryLevelID
        {
            get { return _LogEntryLevelID; }
            set {
                // This is the key property. Changing it redirects any later update or delete to
                // another level row.
                SetValue("LogEntryLevelID", value);
                _LogEntryLevelID = value;
            }
        }
        
        /// <summary>
        /// Creates a new Orion.OLM.LogEntryLevel entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToCreate">Instance of Orion.OLM.LogEntryLevel entity to be created.</param>
        public static LogEntryLevel Create(SwisContext db, LogEntryLevel entityToCreate)
        {
            // The literal "Orion.OLM.LogEntryLevel" must match the EntityAttribute on the class.
            return SwisEntity.Create<LogEntryLevel>(db, "Orion.OLM.LogEntryLevel", entityToCreate);
        }
        
        /// <summary>
        /// Creates a new Orion.OLM.LogEntryLevel entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public LogEntryLevel Create(SwisContext db)
        {
            return SwisEntity.Create<LogEntryLevel>(db, "Orion.OLM.LogEntryLevel", this);
        }
        
        /// <summary>
        /// Reads unique Orion.OLM.LogEntryLevel entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="Uri">URI of entity.</param>
        public static LogEntryLevel Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<LogEntryLevel>(db, Uri);
        }
        
        /// <summary>
        /// Reads unique Orion.OLM.LogEntryLevel entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public LogEntryLevel Read(SwisContext db)
        {
            // This reads by this.Uri, so the instance must come from the service.
            return SwisEntity.Read<LogEntryLevel>(db, this.Uri);
        }
        /// <summary>
        /// Updates Orion.OLM.LogEntryLevel entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToUpdate">Instance of entity to be updated.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public static void Update(SwisContext db, LogEntryLevel entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet sends Level, LevelKey and LogEntryLevelID together.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        /// <summary>
        /// Updates current instance of Orion.OLM.LogEntryLevel entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// Delete Orion.OLM.LogEntryLevel entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToDelete">Orion.OLM.LogEntryLevel entity to be deleted.</param>
        public static void Delete(SwisContext db, LogEntryLevel entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Delete array of Orion.OLM.LogEntryLevel entities.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entitiesToDelete">Orion.OLM.LogEntryLevel entities to be deleted.</param>
        public static void BulkDelete(SwisContext db, LogEntryLevel[] entitiesToDelete)
        {
            // Deletes the whole array in one call. Empty or null input is left to
            // SwisEntity.BulkDelete.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Delete current instance of Orion.OLM.LogEntryLevel entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public void Delete(SwisContext db)
        {
            // Deletes the row this instance's identity points to, which may be referenced by
            // LogEntry rows through LogEntryLevelID.
            SwisEntity.Delete(db, this);
        }
    }
}

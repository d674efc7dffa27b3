using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    /// <summary>
    /// This class represents Orion.OLM.HealthIssues entity.
    /// </summary>
    [EntityAttribute("Orion.OLM.HealthIssues")]
    public class HealthIssues: ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        private Nullable<int> _ID;
        private Nullable<int> _LogProfileID;
        private string _Message;
        private string _MessageKey;
        private int _NodeID;
        private Nullable<int> _Priority;
        private string _Severity;
        
        public HealthIssues()
        {
            // The map points at the dbo.OrionLog_HealthIssues table. The keys must stay identical
            // to the strings given to SetValue and PropertyAttribute, because those three are
            // matched by text.
            propertyMapping = new Dictionary<string, string>() {{"ID","dbo.OrionLog_HealthIssues.ID"},{"LogProfileID","dbo.OrionLog_HealthIssues.LogProfileID"},{"Message","dbo.OrionLog_HealthIssues.Message"},{"MessageKey","dbo.OrionLog_HealthIssues.MessageKey"},{"NodeID","dbo.OrionLog_HealthIssues.NodeID"},{"Priority","dbo.OrionLog_HealthIssues.Priority"},{"Severity","dbo.OrionLog_HealthIssues.Severity"}};
        }
        
        /// <summary>
        /// Gets or sets ID property.
        /// </summary>
        [PropertyAttribute("ID", Key = true)]
        public Nullable<int> ID
        {
            get { return _ID; }
            set {
                // SetValue is called before the field is assigned, so a change is recorded under
                // "ID" even when the new value equals the old one. ID is the key property, so
                // changing it alters which row a later update or delete targets.
                SetValue("ID", value);
                _ID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets LogProfileID property.
        /// </summary>
        [PropertyAttribute("LogProfileID")]
        public Nullable<int> LogProfileID
        {
            get { return _LogProfileID; }
            set {
                SetValue("LogProfileID", value);
                _LogProfileID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Message property.
        /// </summary>
        [PropertyAttribute("Message")]
        public string Message
        {
            get { return _Message; }
            set {
                SetValue("Message", value);
                _Message = value;
            }
        }
        
        /// <summary>
        /// Gets or sets MessageKey property.
        /// </summary>
        [PropertyAttribute("MessageKey")]
        public string MessageKey
        {
            get { return _MessageKey; }
            set {
                SetValue("MessageKey", value);
                _MessageKey = value;
            }
        }
        
        /// <summary>
        /// Gets or sets NodeID property.
        /// </summary>
        [PropertyAttribute("NodeID")]
        public int NodeID
        {
            get { return _NodeID; }
            set {
                // NodeID is a plain int, unlike the other ids, so it defaults to 0 on a new
                // instance and cannot carry null.
                SetValue("NodeID", value);
                _NodeID = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Priority property.
        /// </summary>
        [PropertyAttribute("Priority")]
        public Nullable<int> Priority
        {
            get { return _Priority; }
            set {
                SetValue("Priority", value);
                _Priority = value;
            }
        }
        
        /// <summary>
        /// Gets or sets Severity property.
        /// </summary>
        [PropertyAttribute("Severity")]
        public string Severity
        {
            get { return _Severity; }
            set {
                SetValue("Severity", value);
                _Severity = value;
            }
        }
        
        /// <summary>
        /// Creates a new Orion.OLM.HealthIssues entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToCreate">Instance of Orion.OLM.HealthIssues entity to be created.</param>
        public static HealthIssues Create(SwisContext db, HealthIssues entityToCreate)
        {
            // The literal "Orion.OLM.HealthIssues" must match the EntityAttribute name on the
            // class.
            return SwisEntity.Create<HealthIssues>(db, "Orion.OLM.HealthIssues", entityToCreate);
        }
        
        /// <summary>
        /// Creates a new Orion.OLM.HealthIssues entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public HealthIssues Create(SwisContext db)
        {
            return SwisEntity.Create<HealthIssues>(db, "Orion.OLM.HealthIssues", this);
        }
        
        /// <summary>
        /// Reads unique Orion.OLM.HealthIssues entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="Uri">URI of entity.</param>
        public static HealthIssues Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<HealthIssues>(db, Uri);
        }
        
        /// <summary>
        /// Reads unique Orion.OLM.HealthIssues entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public HealthIssues Read(SwisContext db)
        {
            // Needs a Uri that was filled in by the service. Without one, the read has nothing to
            // look up.
            return SwisEntity.Read<HealthIssues>(db, this.Uri);
        }
        /// <summary>
        /// Updates Orion.OLM.HealthIssues entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToUpdate">Instance of entity to be updated.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public static void Update(SwisContext db, HealthIssues entityToUpdate, string[] propertySet = null)
        {
            // With propertySet null, every property is sent, including any NodeID left at its
            // default of 0.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        /// <summary>
        /// Updates current instance of Orion.OLM.HealthIssues entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// Delete Orion.OLM.HealthIssues entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToDelete">Orion.OLM.HealthIssues entity to be deleted.</param>
        public static void Delete(SwisContext db, HealthIssues entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Delete array of Orion.OLM.HealthIssues entities.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entitiesToDelete">Orion.OLM.HealthIssues entities to be deleted.</param>
        public static void BulkDelete(SwisContext db, HealthIssues[] entitiesToDelete)
        {
            // All entities are handed over in one call. Behaviour on an empty or null array rests
            // with SwisEntity.BulkDelete.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Delete current instance of Orion.OLM.HealthIssues entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

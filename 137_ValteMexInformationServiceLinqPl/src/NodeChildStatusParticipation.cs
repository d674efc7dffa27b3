using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// SWQL Example 
    ///
    /// SELECT Uri, Enabled, EntityType, Installed, ModuleName FROM Orion.NodeChildStatusParticipation WHERE Uri=@uri
    /// 
    /// Sample NavigationalProperties Usage   
    /// 
    /// SELECT Uri, Enabled, EntityType, Installed, ModuleName 
    /// FROM Orion.NodeChildStatusParticipation NAVIGATIONPROPERTIES [NAV]() WHERE Uri=@uri
    /// 
    [EntityAttribute("Orion.NodeChildStatusParticipation")]
    public class NodeChildStatusParticipation: Entity, ISwisEntity
    {

        /// <summary>
        /// Enabled and Installed are nullable bools. Null means the value is unknown or was never
        /// set, which is distinct from false.
        /// </summary>
        private bool? _Enabled;
        private string _EntityType;
        private bool? _Installed;
        private string _ModuleName;
        
        /// <summary>
        /// Each property maps to a column of the same bare name, with no table prefix. In this the
        /// type differs from the address and note types, whose mappings are qualified.
        /// </summary>
        public NodeChildStatusParticipation()
        {
            // The keys must match the PropertyAttribute names exactly. A renamed property needs
            // its mapping entry renamed as well.
            propertyMapping = new Dictionary<string, string>() {{"Enabled","Enabled"},{"EntityType","EntityType"},{"Installed","Installed"},{"ModuleName","ModuleName"}};
        }

        

        /// <summary>
        /// Gets or sets the primitive property Enabled
        /// </summary>
        [PropertyAttribute("Enabled")]
        public bool? Enabled 
        { 
            // The getter reads only the cached field.
            get 
            {   
                return _Enabled;
            }
            set 
            {
                // SetValue receives the attribute name and value before the field is updated. Keep
                // that literal in step with the attribute.
                SetValue("Enabled", value);
                _Enabled = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property EntityType with the Key attribute set
        /// </summary>
        [PropertyAttribute("EntityType", Key=true)]
        public string EntityType 
        { 
            // EntityType is the only property flagged as Key in this type. A record is therefore
            // identified by its EntityType string, and changing that value changes which record
            // the object refers to.
            get 
            {   
                return _EntityType;
            }
            set 
            {
                // Assigning to the key property goes through SetValue like any other property. No
                // local rule here stops it from changing.
                SetValue("EntityType", value);
                _EntityType = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property Installed
        /// </summary>
        [PropertyAttribute("Installed")]
        public bool? Installed 
        { 
            get 
            {   
                return _Installed;
            }
            set 
            {
                SetValue("Installed", value);
                _Installed = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property ModuleName
        /// </summary>
        [PropertyAttribute("ModuleName")]
        public string ModuleName 
        { 
            get 
            {   
                return _ModuleName;
            }
            set 
            {
                SetValue("ModuleName", value);
                _ModuleName = value;
            }
        }

        /// <summary>
        /// Create an instance of type NodeChildStatusParticipation
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToCreate">Entity to be created</param>
        /// <returns>The new instance of type NodeChildStatusParticipation</returns>
        public static NodeChildStatusParticipation Create(SwisContext db, NodeChildStatusParticipation entityToCreate)
        {
            // The entity name string must equal the EntityAttribute value on the class.
            return SwisEntity.Create<NodeChildStatusParticipation>(db, "Orion.NodeChildStatusParticipation", entityToCreate); 
        }

        /// <summary>
        /// Create this instance of type NodeChildStatusParticipation
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The new instance of type NodeChildStatusParticipation</returns>
        public NodeChildStatusParticipation Create(SwisContext db) {
            // The instance overload sends this object, including its EntityType key, as the entity
            // to create.
            return SwisEntity.Create<NodeChildStatusParticipation>(db, "Orion.NodeChildStatusParticipation", this);
        }

        /// <summary>
        /// Read an instance of type NodeChildStatusParticipation
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="Uri">URI of the entity to be retrieved</param>
        /// <returns>The instance of entity type NodeChildStatusParticipation</returns>
        public static NodeChildStatusParticipation Read(SwisContext db, string Uri)
        {
            // Reading is by URI, not by the EntityType key. A null URI is not checked here.
            return SwisEntity.Read<NodeChildStatusParticipation>(db, Uri); 
        }
    
        /// <summary>
        /// Read this instance of type NodeChildStatusParticipation
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The instance of entity type NodeChildStatusParticipation</returns>
        public  NodeChildStatusParticipation Read(SwisContext db) {
            // This uses this.Uri, so the object must already hold one.
            return SwisEntity.Read<NodeChildStatusParticipation>(db, this.Uri); 
        }

        /// <summary>
        /// Update an instance of type NodeChildStatusParticipation
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToUpdate">Entity to be updated</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public static void Update(SwisContext db, NodeChildStatusParticipation entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet means no property is set to null explicitly.
            SwisEntity.Update(db, (Entity)entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update this instance of type NodeChildStatusParticipation
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Delete an instance of type NodeChildStatusParticipation
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToDelete">Entity to be deleted</param>
        public static void Delete(SwisContext db, NodeChildStatusParticipation entityToDelete)
        {
            // The entity is passed on without a null check.
            SwisEntity.Delete(db, (Entity)entityToDelete);
        }

        /// <summary>
        /// Bulk Delete an instance of type NodeChildStatusParticipation
        ///NOTE: PLUGIN USAGE NOT SUPPORTED, if you need this functionality, use [ISwisConnection.BulkDelete(uris)]
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entitiesToDelete">Entities to be deleted</param>
        public static void BulkDelete(SwisContext db, NodeChildStatusParticipation[] entitiesToDelete)
        {
            // The array is passed through unchanged.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Delete this instance of type NodeChildStatusParticipation
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        public void Delete(SwisContext db)
        {
            // Local fields remain set after deletion.
            SwisEntity.Delete(db, this);
        }
    }
}

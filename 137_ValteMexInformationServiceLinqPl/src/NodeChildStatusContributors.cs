using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// SWQL Example 
    ///
    /// SELECT Uri, DetailsUrl, EntityType, Name, NodeID, Status, StatusIcon FROM Orion.NodeChildStatusContributors WHERE Uri=@uri
    /// 
    /// Sample NavigationalProperties Usage   
    /// 
    /// SELECT Uri, DetailsUrl, EntityType, Name, NodeID, Status, StatusIcon 
    /// FROM Orion.NodeChildStatusContributors NAVIGATIONPROPERTIES [NAV]() WHERE Uri=@uri
    /// 
    [EntityAttribute("Orion.NodeChildStatusContributors")]
    public class NodeChildStatusContributors: Entity, ISwisEntity
    {

        /// <summary>
        /// Backing fields hold the last value assigned through each property setter. Every field
        /// starts as null, so a property that was never set reads back as null.
        /// </summary>
        private string _DetailsUrl;
        private string _EntityType;
        private string _Name;
        private Int32? _NodeID;
        private Int32? _Status;
        private string _StatusIcon;
        
        /// <summary>
        /// The mapping is left empty, unlike the classes in this namespace that map each property
        /// to a column. Code that looks up a name in propertyMapping finds no entry for any
        /// property of this type.
        /// </summary>
        public NodeChildStatusContributors()
        {
            propertyMapping = new Dictionary<string, string>();
        }

        

        /// <summary>
        /// Gets or sets the primitive property DetailsUrl
        /// </summary>
        [PropertyAttribute("DetailsUrl")]
        public string DetailsUrl 
        { 
            // The getter only returns the cached field. It never goes back to the service, so it
            // shows whatever was last assigned or loaded.
            get 
            {   
                return _DetailsUrl;
            }
            set 
            {
                // SetValue is given the property name and the new value before the field is
                // written. The name string must match the name in the PropertyAttribute above, or
                // the two get out of step.
                SetValue("DetailsUrl", value);
                // The field is written even when the value is null, so assigning null clears the
                // cached value.
                _DetailsUrl = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property EntityType
        /// </summary>
        [PropertyAttribute("EntityType")]
        public string EntityType 
        { 
            get 
            {   
                return _EntityType;
            }
            set 
            {
                SetValue("EntityType", value);
                _EntityType = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property Name
        /// </summary>
        [PropertyAttribute("Name")]
        public string Name 
        { 
            get 
            {   
                return _Name;
            }
            set 
            {
                SetValue("Name", value);
                _Name = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property NodeID
        /// </summary>
        [PropertyAttribute("NodeID")]
        public Int32? NodeID 
        { 
            get 
            {   
                return _NodeID;
            }
            set 
            {
                // NodeID is nullable here and carries no Key flag in this class, so a contributor
                // record can exist with no node number set.
                SetValue("NodeID", value);
                _NodeID = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property Status
        /// </summary>
        [PropertyAttribute("Status")]
        public Int32? Status 
        { 
            get 
            {   
                return _Status;
            }
            set 
            {
                SetValue("Status", value);
                _Status = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property StatusIcon
        /// </summary>
        [PropertyAttribute("StatusIcon")]
        public string StatusIcon 
        { 
            get 
            {   
                return _StatusIcon;
            }
            set 
            {
                SetValue("StatusIcon", value);
                _StatusIcon = value;
            }
        }

        /// <summary>
        /// Create an instance of type NodeChildStatusContributors
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToCreate">Entity to be created</param>
        /// <returns>The new instance of type NodeChildStatusContributors</returns>
        public static NodeChildStatusContributors Create(SwisContext db, NodeChildStatusContributors entityToCreate)
        {
            // The entity name passed here must equal the one in EntityAttribute on the class. If
            // they differ, Create targets a different entity set than Read and Update.
            return SwisEntity.Create<NodeChildStatusContributors>(db, "Orion.NodeChildStatusContributors", entityToCreate); 
        }

        /// <summary>
        /// Create this instance of type NodeChildStatusContributors
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The new instance of type NodeChildStatusContributors</returns>
        public NodeChildStatusContributors Create(SwisContext db) {
            // This passes this very object rather than a cast copy. Properties set on it
            // beforehand go into the create request.
            return SwisEntity.Create<NodeChildStatusContributors>(db, "Orion.NodeChildStatusContributors", this);
        }

        /// <summary>
        /// Read an instance of type NodeChildStatusContributors
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="Uri">URI of the entity to be retrieved</param>
        /// <returns>The instance of entity type NodeChildStatusContributors</returns>
        public static NodeChildStatusContributors Read(SwisContext db, string Uri)
        {
            // Reading goes only by the URI string. A null or empty URI is handed straight to
            // SwisEntity, because this method makes no check of its own.
            return SwisEntity.Read<NodeChildStatusContributors>(db, Uri); 
        }
    
        /// <summary>
        /// Read this instance of type NodeChildStatusContributors
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The instance of entity type NodeChildStatusContributors</returns>
        public  NodeChildStatusContributors Read(SwisContext db) {
            // This uses the Uri already held by this object. An instance that was never read or
            // created usually has no Uri for this to use.
            return SwisEntity.Read<NodeChildStatusContributors>(db, this.Uri); 
        }

        /// <summary>
        /// Update an instance of type NodeChildStatusContributors
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToUpdate">Entity to be updated</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public static void Update(SwisContext db, NodeChildStatusContributors entityToUpdate, string[] propertySet = null)
        {
            // The cast to Entity picks the non-generic Update. Passing null for propertySet means
            // no property is sent as an explicit null.
            SwisEntity.Update(db, (Entity)entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update this instance of type NodeChildStatusContributors
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Delete an instance of type NodeChildStatusContributors
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToDelete">Entity to be deleted</param>
        public static void Delete(SwisContext db, NodeChildStatusContributors entityToDelete)
        {
            // Deletion is by the entity passed in. Nothing here checks that it is non-null or that
            // it has a Uri.
            SwisEntity.Delete(db, (Entity)entityToDelete);
        }

        /// <summary>
        /// Bulk Delete an instance of type NodeChildStatusContributors
        ///NOTE: PLUGIN USAGE NOT SUPPORTED, if you need this functionality, use [ISwisConnection.BulkDelete(uris)]
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entitiesToDelete">Entities to be deleted</param>
        public static void BulkDelete(SwisContext db, NodeChildStatusContributors[] entitiesToDelete)
        {
            // The array goes through unchanged. Empty, null or duplicate entries are left entirely
            // to SwisEntity.BulkDelete.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Delete this instance of type NodeChildStatusContributors
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        public void Delete(SwisContext db)
        {
            // After the delete, this object keeps its field values. It no longer matches any
            // stored record.
            SwisEntity.Delete(db, this);
        }
    }
}

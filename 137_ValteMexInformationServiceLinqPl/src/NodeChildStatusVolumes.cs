using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// SWQL Example 
    ///
    /// SELECT Uri, DetailsUrl, EntityType, Name, NodeID, Status, StatusIcon FROM Orion.NodeChildStatusVolumes WHERE Uri=@uri
    /// 
    /// Sample NavigationalProperties Usage   
    /// 
    /// SELECT Uri, DetailsUrl, EntityType, Name, NodeID, Status, StatusIcon 
    /// FROM Orion.NodeChildStatusVolumes NAVIGATIONPROPERTIES [NAV]() WHERE Uri=@uri
    /// 
    [EntityAttribute("Orion.NodeChildStatusVolumes")]
    public class NodeChildStatusVolumes: NodeChildStatusContributors, ISwisEntity
    {

        /// <summary>
        /// The base constructor runs first and assigns an empty mapping. This constructor then
        /// replaces it with another empty one, so the type has no column mapping.
        /// </summary>
        public NodeChildStatusVolumes()
        {
            // All properties, such as Name and NodeID, are inherited from
            // NodeChildStatusContributors. Only the entity name passed to Create differs.
            propertyMapping = new Dictionary<string, string>();
        }

        

        /// <summary>
        /// Create an instance of type NodeChildStatusVolumes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToCreate">Entity to be created</param>
        /// <returns>The new instance of type NodeChildStatusVolumes</returns>
        public static NodeChildStatusVolumes Create(SwisContext db, NodeChildStatusVolumes entityToCreate)
        {
            // These static methods hide the base ones of the same signature. A call made through a
            // NodeChildStatusContributors reference binds to the base method and uses the base
            // entity name.
            return SwisEntity.Create<NodeChildStatusVolumes>(db, "Orion.NodeChildStatusVolumes", entityToCreate); 
        }

        /// <summary>
        /// Create this instance of type NodeChildStatusVolumes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The new instance of type NodeChildStatusVolumes</returns>
        public NodeChildStatusVolumes Create(SwisContext db) {
            // The instance Create also hides the base method. Which one runs depends on the static
            // type of the variable, not on the object.
            return SwisEntity.Create<NodeChildStatusVolumes>(db, "Orion.NodeChildStatusVolumes", this);
        }

        /// <summary>
        /// Read an instance of type NodeChildStatusVolumes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="Uri">URI of the entity to be retrieved</param>
        /// <returns>The instance of entity type NodeChildStatusVolumes</returns>
        public static NodeChildStatusVolumes Read(SwisContext db, string Uri)
        {
            // The type argument decides the returned type. The lookup itself goes only by the URI.
            return SwisEntity.Read<NodeChildStatusVolumes>(db, Uri); 
        }
    
        /// <summary>
        /// Read this instance of type NodeChildStatusVolumes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The instance of entity type NodeChildStatusVolumes</returns>
        public  NodeChildStatusVolumes Read(SwisContext db) {
            // Like the base type, this relies on this.Uri having been set.
            return SwisEntity.Read<NodeChildStatusVolumes>(db, this.Uri); 
        }

        /// <summary>
        /// Update an instance of type NodeChildStatusVolumes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToUpdate">Entity to be updated</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public static void Update(SwisContext db, NodeChildStatusVolumes entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet means no property is explicitly set to null.
            SwisEntity.Update(db, (Entity)entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update this instance of type NodeChildStatusVolumes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Called through a base-typed reference, the base Update runs instead of this one.
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Delete an instance of type NodeChildStatusVolumes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToDelete">Entity to be deleted</param>
        public static void Delete(SwisContext db, NodeChildStatusVolumes entityToDelete)
        {
            // There is no null check before the entity is handed over.
            SwisEntity.Delete(db, (Entity)entityToDelete);
        }

        /// <summary>
        /// Bulk Delete an instance of type NodeChildStatusVolumes
        ///NOTE: PLUGIN USAGE NOT SUPPORTED, if you need this functionality, use [ISwisConnection.BulkDelete(uris)]
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entitiesToDelete">Entities to be deleted</param>
        public static void BulkDelete(SwisContext db, NodeChildStatusVolumes[] entitiesToDelete)
        {
            // The array is passed on unchanged.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Delete this instance of type NodeChildStatusVolumes
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        public void Delete(SwisContext db)
        {
            // Called through a base-typed reference, the base Delete runs instead of this one.
            SwisEntity.Delete(db, this);
        }
    }
}

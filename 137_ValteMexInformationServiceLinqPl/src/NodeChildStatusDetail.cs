using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// SWQL Example 
    ///
    /// SELECT Uri, DetailsUrl, EntityType, Name, NodeID, Status, StatusIcon, StatusRanking FROM Orion.NodeChildStatusDetail WHERE Uri=@uri
    /// 
    /// Sample NavigationalProperties Usage   
    /// 
    /// SELECT Uri, DetailsUrl, EntityType, Name, NodeID, Status, StatusIcon, StatusRanking 
    /// FROM Orion.NodeChildStatusDetail NAVIGATIONPROPERTIES [NAV]() WHERE Uri=@uri
    /// 
    [EntityAttribute("Orion.NodeChildStatusDetail")]
    public class NodeChildStatusDetail: Entity, ISwisEntity
    {

        /// <summary>
        /// These are the same fields as the contributor type, plus StatusRanking. This class does
        /// not derive from that type, so a change to one is not copied into the other.
        /// </summary>
        private string _DetailsUrl;
        private string _EntityType;
        private string _Name;
        private Int32? _NodeID;
        private Int32? _Status;
        private string _StatusIcon;
        /// <summary>
        /// StatusRanking is nullable. A record read without the column, or one never assigned,
        /// reads back as null rather than zero.
        /// </summary>
        private Int32? _StatusRanking;
        
        /// <summary>
        /// The mapping is empty, so no property name has a column entry in this type.
        /// </summary>
        public NodeChildStatusDetail()
        {
            propertyMapping = new Dictionary<string, string>();
        }

        

        /// <summary>
        /// Gets or sets the primitive property DetailsUrl
        /// </summary>
        [PropertyAttribute("DetailsUrl")]
        public string DetailsUrl 
        { 
            // The getter returns only the local field and makes no service call.
            get 
            {   
                return _DetailsUrl;
            }
            set 
            {
                // The setter informs SetValue first and then stores the field. The literal name
                // must stay equal to the PropertyAttribute name.
                SetValue("DetailsUrl", value);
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
        /// Gets or sets the primitive property StatusRanking
        /// </summary>
        [PropertyAttribute("StatusRanking")]
        public Int32? StatusRanking 
        { 
            get 
            {   
                return _StatusRanking;
            }
            set 
            {
                // The setter follows the same pattern as the other properties: notify under the
                // attribute name, then cache the value.
                SetValue("StatusRanking", value);
                _StatusRanking = value;
            }
        }

        /// <summary>
        /// Create an instance of type NodeChildStatusDetail
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToCreate">Entity to be created</param>
        /// <returns>The new instance of type NodeChildStatusDetail</returns>
        public static NodeChildStatusDetail Create(SwisContext db, NodeChildStatusDetail entityToCreate)
        {
            // The entity name string must match the EntityAttribute value,
            // "Orion.NodeChildStatusDetail".
            return SwisEntity.Create<NodeChildStatusDetail>(db, "Orion.NodeChildStatusDetail", entityToCreate); 
        }

        /// <summary>
        /// Create this instance of type NodeChildStatusDetail
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The new instance of type NodeChildStatusDetail</returns>
        public NodeChildStatusDetail Create(SwisContext db) {
            // The instance overload sends this object itself as the entity to create.
            return SwisEntity.Create<NodeChildStatusDetail>(db, "Orion.NodeChildStatusDetail", this);
        }

        /// <summary>
        /// Read an instance of type NodeChildStatusDetail
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="Uri">URI of the entity to be retrieved</param>
        /// <returns>The instance of entity type NodeChildStatusDetail</returns>
        public static NodeChildStatusDetail Read(SwisContext db, string Uri)
        {
            // The lookup is by URI only. There is no local check for a null or empty argument.
            return SwisEntity.Read<NodeChildStatusDetail>(db, Uri); 
        }
    
        /// <summary>
        /// Read this instance of type NodeChildStatusDetail
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The instance of entity type NodeChildStatusDetail</returns>
        public  NodeChildStatusDetail Read(SwisContext db) {
            // This depends on this.Uri having been filled by an earlier read or create.
            return SwisEntity.Read<NodeChildStatusDetail>(db, this.Uri); 
        }

        /// <summary>
        /// Update an instance of type NodeChildStatusDetail
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToUpdate">Entity to be updated</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public static void Update(SwisContext db, NodeChildStatusDetail entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet means no property is forced to null in the update.
            SwisEntity.Update(db, (Entity)entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update this instance of type NodeChildStatusDetail
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Delete an instance of type NodeChildStatusDetail
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToDelete">Entity to be deleted</param>
        public static void Delete(SwisContext db, NodeChildStatusDetail entityToDelete)
        {
            // No null check is made on the entity before it is handed over for deletion.
            SwisEntity.Delete(db, (Entity)entityToDelete);
        }

        /// <summary>
        /// Bulk Delete an instance of type NodeChildStatusDetail
        ///NOTE: PLUGIN USAGE NOT SUPPORTED, if you need this functionality, use [ISwisConnection.BulkDelete(uris)]
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entitiesToDelete">Entities to be deleted</param>
        public static void BulkDelete(SwisContext db, NodeChildStatusDetail[] entitiesToDelete)
        {
            // The entities are passed through as given. Empty or duplicate arrays get no special
            // handling here.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Delete this instance of type NodeChildStatusDetail
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        public void Delete(SwisContext db)
        {
            // Local field values stay as they were after the delete.
            SwisEntity.Delete(db, this);
        }
    }
}

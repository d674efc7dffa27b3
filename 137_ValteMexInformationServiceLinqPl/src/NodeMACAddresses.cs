using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// SWQL Example 
    ///
    /// SELECT Uri, DateTime, MAC, NodeID FROM Orion.NodeMACAddresses WHERE Uri=@uri
    /// 
    /// Sample NavigationalProperties Usage   
    /// 
    /// SELECT Uri, DateTime, MAC, NodeID 
    /// FROM Orion.NodeMACAddresses NAVIGATIONPROPERTIES [node.Nodes](Orion.Nodes) WHERE Uri=@uri
    /// 
    [EntityAttribute("Orion.NodeMACAddresses")]
    public class NodeMACAddresses: Entity, ISwisEntity
    {

        /// <summary>
        /// DateTime is nullable and is stored as given. This class applies no time-zone conversion.
        /// </summary>
        private DateTime? _DateTime;
        /// <summary>
        /// The MAC is held as a string with no format check in this class.
        /// </summary>
        private string _MAC;
        private Int32? _NodeID;
        
        /// <summary>
        /// Each property maps to a dbo.NodeMACAddresses column. A mapping key must equal its
        /// PropertyAttribute name.
        /// </summary>
        public NodeMACAddresses()
        {
            propertyMapping = new Dictionary<string, string>() {{"DateTime","dbo.NodeMACAddresses.DateTime"},{"MAC","dbo.NodeMACAddresses.MAC"},{"NodeID","dbo.NodeMACAddresses.NodeID"}};
        }

        

        /// <summary>
        /// Gets or sets the primitive property DateTime
        /// </summary>
        [PropertyAttribute("DateTime")]
        public DateTime? DateTime 
        { 
            // The getter returns only the cached field.
            get 
            {   
                return _DateTime;
            }
            set 
            {
                // Inside this class, the name DateTime refers to the property, not the type. The
                // literal passed to SetValue must still match the attribute.
                SetValue("DateTime", value);
                _DateTime = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property MAC
        /// </summary>
        [PropertyAttribute("MAC")]
        public string MAC 
        { 
            get 
            {   
                return _MAC;
            }
            set 
            {
                SetValue("MAC", value);
                _MAC = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property NodeID with the Key attribute set
        /// </summary>
        [PropertyAttribute("NodeID", Key=true)]
        public Int32? NodeID 
        { 
            // NodeID is the only Key property, so the key alone does not separate several MAC rows
            // for one node.
            get 
            {   
                return _NodeID;
            }
            set 
            {
                // Assigning to the key goes through SetValue like any other property.
                SetValue("NodeID", value);
                _NodeID = value;
            }
        }

        /// <summary>
        /// Create an instance of type NodeMACAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToCreate">Entity to be created</param>
        /// <returns>The new instance of type NodeMACAddresses</returns>
        public static NodeMACAddresses Create(SwisContext db, NodeMACAddresses entityToCreate)
        {
            // The entity name string must equal the EntityAttribute value.
            return SwisEntity.Create<NodeMACAddresses>(db, "Orion.NodeMACAddresses", entityToCreate); 
        }

        /// <summary>
        /// Create this instance of type NodeMACAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The new instance of type NodeMACAddresses</returns>
        public NodeMACAddresses Create(SwisContext db) {
            // The instance overload sends this object as the entity to create.
            return SwisEntity.Create<NodeMACAddresses>(db, "Orion.NodeMACAddresses", this);
        }

        /// <summary>
        /// Read an instance of type NodeMACAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="Uri">URI of the entity to be retrieved</param>
        /// <returns>The instance of entity type NodeMACAddresses</returns>
        public static NodeMACAddresses Read(SwisContext db, string Uri)
        {
            // Reading is by URI, not by NodeID.
            return SwisEntity.Read<NodeMACAddresses>(db, Uri); 
        }
    
        /// <summary>
        /// Read this instance of type NodeMACAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The instance of entity type NodeMACAddresses</returns>
        public  NodeMACAddresses Read(SwisContext db) {
            // This relies on this.Uri already being set.
            return SwisEntity.Read<NodeMACAddresses>(db, this.Uri); 
        }

        /// <summary>
        /// Update an instance of type NodeMACAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToUpdate">Entity to be updated</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public static void Update(SwisContext db, NodeMACAddresses entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet means no property is set to null.
            SwisEntity.Update(db, (Entity)entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update this instance of type NodeMACAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Delete an instance of type NodeMACAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToDelete">Entity to be deleted</param>
        public static void Delete(SwisContext db, NodeMACAddresses entityToDelete)
        {
            // There is no null check before the entity is handed over.
            SwisEntity.Delete(db, (Entity)entityToDelete);
        }

        /// <summary>
        /// Bulk Delete an instance of type NodeMACAddresses
        ///NOTE: PLUGIN USAGE NOT SUPPORTED, if you need this functionality, use [ISwisConnection.BulkDelete(uris)]
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entitiesToDelete">Entities to be deleted</param>
        public static void BulkDelete(SwisContext db, NodeMACAddresses[] entitiesToDelete)
        {
            // The array is passed through unchanged.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Delete this instance of type NodeMACAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        public void Delete(SwisContext db)
        {
            // Local fields remain after deletion.
            SwisEntity.Delete(db, this);
        }
    }
}

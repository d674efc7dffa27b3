using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// SWQL Example 
    ///
    /// SELECT Uri, IPAddress, IPAddressN, IPAddressType, InterfaceIndex, NodeID, SubnetMask FROM Orion.NodeIPAddresses WHERE Uri=@uri
    /// 
    /// Sample NavigationalProperties Usage   
    /// 
    /// SELECT Uri, IPAddress, IPAddressN, IPAddressType, InterfaceIndex, NodeID, SubnetMask 
    /// FROM Orion.NodeIPAddresses NAVIGATIONPROPERTIES [Node.Nodes](Orion.Nodes) WHERE Uri=@uri
    /// 
    [EntityAttribute("Orion.NodeIPAddresses")]
    public class NodeIPAddresses: Entity, ISwisEntity
    {

        /// <summary>
        /// IPAddress and SubnetMask are kept as strings. This class does no parsing or format check
        /// on them.
        /// </summary>
        private string _IPAddress;
        /// <summary>
        /// IPAddressN is held as a Guid?, a 16-byte value distinct from the text form in IPAddress.
        /// Nothing here keeps the two consistent.
        /// </summary>
        private Guid? _IPAddressN;
        private string _IPAddressType;
        private Int32? _InterfaceIndex;
        private Int32? _NodeID;
        private string _SubnetMask;
        
        /// <summary>
        /// Every property maps to a column qualified with the dbo.NodeIPAddresses table. A new
        /// property needs an entry in this same form.
        /// </summary>
        public NodeIPAddresses()
        {
            propertyMapping = new Dictionary<string, string>() {{"IPAddress","dbo.NodeIPAddresses.IPAddress"},{"IPAddressN","dbo.NodeIPAddresses.IPAddressN"},{"IPAddressType","dbo.NodeIPAddresses.IPAddressType"},{"InterfaceIndex","dbo.NodeIPAddresses.InterfaceIndex"},{"NodeID","dbo.NodeIPAddresses.NodeID"},{"SubnetMask","dbo.NodeIPAddresses.SubnetMask"}};
        }

        

        /// <summary>
        /// Gets or sets the primitive property IPAddress
        /// </summary>
        [PropertyAttribute("IPAddress")]
        public string IPAddress 
        { 
            // The getter returns only the cached field.
            get 
            {   
                return _IPAddress;
            }
            set 
            {
                // SetValue is called with the attribute name before the field is stored. The
                // literal must match both the attribute and the mapping key.
                SetValue("IPAddress", value);
                _IPAddress = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property IPAddressN
        /// </summary>
        [PropertyAttribute("IPAddressN")]
        public Guid? IPAddressN 
        { 
            get 
            {   
                return _IPAddressN;
            }
            set 
            {
                SetValue("IPAddressN", value);
                _IPAddressN = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property IPAddressType
        /// </summary>
        [PropertyAttribute("IPAddressType")]
        public string IPAddressType 
        { 
            get 
            {   
                return _IPAddressType;
            }
            set 
            {
                SetValue("IPAddressType", value);
                _IPAddressType = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property InterfaceIndex
        /// </summary>
        [PropertyAttribute("InterfaceIndex")]
        public Int32? InterfaceIndex 
        { 
            get 
            {   
                return _InterfaceIndex;
            }
            set 
            {
                SetValue("InterfaceIndex", value);
                _InterfaceIndex = value;
            }
        }
        /// <summary>
        /// Gets or sets the primitive property NodeID with the Key attribute set
        /// </summary>
        [PropertyAttribute("NodeID", Key=true)]
        public Int32? NodeID 
        { 
            // NodeID is the only Key property, although one node can plainly appear with several
            // addresses. Identity for reading still goes by Uri.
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
        /// Gets or sets the primitive property SubnetMask
        /// </summary>
        [PropertyAttribute("SubnetMask")]
        public string SubnetMask 
        { 
            get 
            {   
                return _SubnetMask;
            }
            set 
            {
                SetValue("SubnetMask", value);
                _SubnetMask = value;
            }
        }
        /// <summary>
        /// This cache is filled only by GetNode. Until then it is null, and it is not tied to the
        /// Node property below.
        /// </summary>
        private List<object> _Node;
        /// <summary>
        /// Gets or sets the navigation property Node targeting the entity set "Orion.Nodes" 
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty=true)]
        public Nodes Node {get;set;}
        
        /// <summary>
        /// Gets the navigation property AssociatedNode targeting to the collection of entities of type "Orion.Nodes"
        /// </summary>
        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
        public List<Nodes> AssociatedNode
        {
            // Each get builds a new list with ToList. Changing the returned list does not alter
            // the cached _Node.
            get 
            {
                // The value depends on the most recent GetNode call. No query is made here.
                List<Nodes> associatedNodeList = CastCollection<Nodes>(_Node as global::System.Collections.IList);
                return associatedNodeList != null
                    ? associatedNodeList.ToList<Nodes>()
                    : null;
            }
        }

        /// <summary>
        /// The related nodes are loaded by a query through ctx, cached in _Node for AssociatedNode,
        /// and returned.
        /// </summary>
        public List<Nodes> GetNode(SwisContext ctx)
        {
            // A null context cannot run the query, so it is rejected before any work is done.
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            // Without a Uri, the filter below has nothing to match against. Both null and empty
            // strings are rejected, although the exception type names it a null argument.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            // The filter compares each node's NodeIPAddresses.Uri with this object's Uri. ToList
            // runs the query at once, so the result is a snapshot.
            List<Nodes> targetEntities = ctx.Entity<Nodes>().Where(p => p.NodeIPAddresses.Uri == Uri).ToList<Nodes>();
            // The cache is replaced on every call, including with an empty result, so
            // AssociatedNode reflects only the latest load.
            _Node = CastCollection<object>(targetEntities as global::System.Collections.IList);
            return targetEntities;
        }

        /// <summary>
        /// Create an instance of type NodeIPAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToCreate">Entity to be created</param>
        /// <returns>The new instance of type NodeIPAddresses</returns>
        public static NodeIPAddresses Create(SwisContext db, NodeIPAddresses entityToCreate)
        {
            // The entity name string must match the EntityAttribute value on the class.
            return SwisEntity.Create<NodeIPAddresses>(db, "Orion.NodeIPAddresses", entityToCreate); 
        }

        /// <summary>
        /// Create this instance of type NodeIPAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The new instance of type NodeIPAddresses</returns>
        public NodeIPAddresses Create(SwisContext db) {
            // The instance overload sends this object as the entity to create.
            return SwisEntity.Create<NodeIPAddresses>(db, "Orion.NodeIPAddresses", this);
        }

        /// <summary>
        /// Read an instance of type NodeIPAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="Uri">URI of the entity to be retrieved</param>
        /// <returns>The instance of entity type NodeIPAddresses</returns>
        public static NodeIPAddresses Read(SwisContext db, string Uri)
        {
            // Reading goes by URI. Node data is not loaded here; call GetNode for that.
            return SwisEntity.Read<NodeIPAddresses>(db, Uri); 
        }
    
        /// <summary>
        /// Read this instance of type NodeIPAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <returns>The instance of entity type NodeIPAddresses</returns>
        public  NodeIPAddresses Read(SwisContext db) {
            // This relies on this.Uri being set. Any cached _Node is kept on this object and is
            // not copied to the returned one.
            return SwisEntity.Read<NodeIPAddresses>(db, this.Uri); 
        }

        /// <summary>
        /// Update an instance of type NodeIPAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToUpdate">Entity to be updated</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public static void Update(SwisContext db, NodeIPAddresses entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet means no property is set to null explicitly.
            SwisEntity.Update(db, (Entity)entityToUpdate, propertySet);
        }

        /// <summary>
        /// Update this instance of type NodeIPAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="propertySet">Optional properties to set to null</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Delete an instance of type NodeIPAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entityToDelete">Entity to be deleted</param>
        public static void Delete(SwisContext db, NodeIPAddresses entityToDelete)
        {
            // The entity is passed on without a null check.
            SwisEntity.Delete(db, (Entity)entityToDelete);
        }

        /// <summary>
        /// Bulk Delete an instance of type NodeIPAddresses
        ///NOTE: PLUGIN USAGE NOT SUPPORTED, if you need this functionality, use [ISwisConnection.BulkDelete(uris)]
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        /// <param name="entitiesToDelete">Entities to be deleted</param>
        public static void BulkDelete(SwisContext db, NodeIPAddresses[] entitiesToDelete)
        {
            // The array is passed through unchanged.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Delete this instance of type NodeIPAddresses
        /// </summary>
        /// <param name="db">The SwisContext object for the SWIS connection</param>
        public void Delete(SwisContext db)
        {
            // Local fields, including the _Node cache, are left as they are after deletion.
            SwisEntity.Delete(db, this);
        }
    }
}

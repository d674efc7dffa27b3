/*
 * Wraps the Orion.NodesCustomProperties entity, keyed by NodeID, with mapped CRUD calls, server
 * verb wrappers and an on-demand link back to Nodes. GetNode queries the context for nodes whose
 * CustomProperties entity carries this object's Uri and caches them in _Node. AssociatedNode then
 * serves a copy of that cache, so it reflects only the most recent GetNode call. The
 * CreateCustomProperty, CreateCustomPropertyWithValues, DeleteCustomProperty, ModifyCustomProperty
 * and ValidateCustomProperty wrappers each send their params array, unchanged, to Invoke together
 * with this entity name and the verb name.
 */
using System;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    
    [EntityAttribute("Orion.NodesCustomProperties")]
    public class NodesCustomProperties : CustomPropertiesEntity, ISwisEntity
    {
        private int? _NodeID;
        /// <summary>
        /// Holds the last GetNode result as plain objects; within this class, only GetNode writes
        /// it.
        /// </summary>
        private List<object> _Node;
        
        
        public NodesCustomProperties()
        {
            // NodeID is the only entry in this map, which is built anew for each instance.
            propertyMapping = new Dictionary<string, string>() {
                    {"NodeID", "dbo.NodesCustomProperties.NodeID"}
            };
        }
        
        
        /// <summary>
        /// NodeID is both the key and the only mapped column declared in this class.
        /// </summary>
        [PropertyAttribute("NodeID", Key=true)]
        public int? NodeID
        {
            get
            {
                return _NodeID;
            }
            set
            {
                // SetValue sees the new value before the field changes; if it throws, the old
                // NodeID remains.
                SetValue("NodeID", value);
                _NodeID = value;
            }
        }
        
        /// <summary>
        /// Node is a plain auto-property. It is not in propertyMapping and does not call SetValue,
        /// so assigning it is not reported the way NodeID is.
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty=true)]
        public Nodes Node { get; set; }
        
        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
        public List<Nodes> AssociatedNode
        {
            get
            {
                // Reads the cache that GetNode fills. When CastCollection yields null, as it may
                // before GetNode has run, the getter returns null; otherwise ToList hands back a
                // separate list on each call.
                List<Nodes> navObjects = CastCollection<Nodes>(_Node);
                if (navObjects != null) {
                    return navObjects.ToList();
                }
                return null;
            }
        }
        
        public List<Nodes> GetNode(SwisContext ctx)
        {
            // Both checks run before any query. A missing context, or an entity whose Uri is null
            // or empty, fails with ArgumentNullException.
            if ((ctx == null)) {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri)) {
                throw new ArgumentNullException("Uri");
            }
            // Matches nodes whose CustomProperties navigation has this entity's Uri, and ToList
            // runs the query at once. For example, with one matching node the list holds one
            // element, and AssociatedNode afterwards returns a one-element copy.
            List<Nodes> navObjects = (from p in ctx.Entity<Nodes>()
                        where (p.CustomProperties.Uri == Uri)
                select p).ToList();
            // Replaces any earlier cache with this call's result, so AssociatedNode follows the
            // latest fetch.
            _Node = CastCollection<object>(navObjects);
            return navObjects;
        }
        
        /// <summary>Creates a custom property assosiated with a node</summary>
        /// <param name="db">The SWIS context.</param>
        public static T CreateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            // Returns the verb's result as T. The params array is forwarded as is, so the argument
            // order must match what the server verb expects.
            return Invoke<T>(db, "Orion.NodesCustomProperties", "CreateCustomProperty", parameters);
        }
        /// <summary>Creates a custom property assosiated with a node</summary>
        /// <param name="db">The SWIS context.</param>
        public static void CreateCustomProperty(SwisContext db, params object[] parameters)
        {
            // Makes the same call as the generic overload and discards the result.
            Invoke<object>(db, "Orion.NodesCustomProperties", "CreateCustomProperty", parameters);
        }
        /// <summary>Creates a custom property assosiated with a node</summary>
        /// <param name="db">The SWIS context.</param>
        public static T CreateCustomPropertyWithValues<T>(SwisContext db, params object[] parameters)
        {
            // The verb name differs from CreateCustomProperty; the arguments pass through
            // untouched in the same way.
            return Invoke<T>(db, "Orion.NodesCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }
        /// <summary>Creates a custom property assosiated with a node</summary>
        /// <param name="db">The SWIS context.</param>
        public static void CreateCustomPropertyWithValues(SwisContext db, params object[] parameters)
        {
            Invoke<object>(db, "Orion.NodesCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }
        /// <param name="db">The SWIS context.</param>
        public static T DeleteCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            // As in each wrapper here, the verb name is a string literal, so a mismatch with the
            // server is not caught at compile time.
            return Invoke<T>(db, "Orion.NodesCustomProperties", "DeleteCustomProperty", parameters);
        }
        /// <param name="db">The SWIS context.</param>
        public static void DeleteCustomProperty(SwisContext db, params object[] parameters)
        {
            Invoke<object>(db, "Orion.NodesCustomProperties", "DeleteCustomProperty", parameters);
        }
        /// <param name="db">The SWIS context.</param>
        public static T ModifyCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return Invoke<T>(db, "Orion.NodesCustomProperties", "ModifyCustomProperty", parameters);
        }
        /// <param name="db">The SWIS context.</param>
        public static void ModifyCustomProperty(SwisContext db, params object[] parameters)
        {
            Invoke<object>(db, "Orion.NodesCustomProperties", "ModifyCustomProperty", parameters);
        }
        /// <param name="db">The SWIS context.</param>
        public static T ValidateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return Invoke<T>(db, "Orion.NodesCustomProperties", "ValidateCustomProperty", parameters);
        }
        /// <param name="db">The SWIS context.</param>
        public static void ValidateCustomProperty(SwisContext db, params object[] parameters)
        {
            Invoke<object>(db, "Orion.NodesCustomProperties", "ValidateCustomProperty", parameters);
        }
        public static NodesCustomProperties Create(SwisContext db, NodesCustomProperties entityToCreate)
        {
            // Unlike NodeSettings, this class names the type argument of Create explicitly.
            return Create<NodesCustomProperties>(db, "Orion.NodesCustomProperties", entityToCreate);
        }
        
        public NodesCustomProperties Create(SwisContext db)
        {
            return Create<NodesCustomProperties>(db, "Orion.NodesCustomProperties", this);
        }
        
        public static NodesCustomProperties Read(SwisContext db, string Uri)
        {
            return Read<NodesCustomProperties>(db, Uri);
        }
        
        public NodesCustomProperties Read(SwisContext db)
        {
            // Reads by this entity's current Uri.
            return Read<NodesCustomProperties>(db, Uri);
        }
        
        public static void Update(SwisContext db, NodesCustomProperties entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Hands this object to the static Update overload above, with propertySet unchanged.
            Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, NodesCustomProperties entityToDelete)
        {
            Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, NodesCustomProperties[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            Delete(db, this);
        }
    }
}

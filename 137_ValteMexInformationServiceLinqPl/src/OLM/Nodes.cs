/*
 * Wraps one row of dbo.OrionLog_NodeView as an entity with LicenseStatus, NodeID and Status
 * properties, each stored through SetValue and a backing field. GetOrionNode queries related
 * Orion.Nodes entities whose LogNode Uri equals this entity's Uri and caches them for
 * AssociatedOrionNode, so it must run before that property yields data. Static verbs such as
 * EnableLogMonitoring and DisableLogMonitoring send a named call with caller-supplied arguments
 * through SwisEntity.Invoke. The CRUD methods pass straight through to SwisEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM
{
    /// <summary>
    /// The Node table contains data about the nodes being monitored by Orion.
    /// </summary>
    [EntityAttribute ( "Orion.OLM.Nodes" )]
    public class Nodes : System.Entity, ISwisEntity
    {

        public Nodes()
        {
            // Property names and view column names are identical for all three entries, and the
            // keys must stay equal to the names given to PropertyAttribute and SetValue.
            propertyMapping = new Dictionary<string, string>()
            {
                {"LicenseStatus", "dbo.OrionLog_NodeView.LicenseStatus"},
                {"NodeID", "dbo.OrionLog_NodeView.NodeID"},
                {"Status", "dbo.OrionLog_NodeView.Status"},            
                };
        }
        #region Property declarations
    
        private global::System.String _LicenseStatus;
    
        [PropertyAttribute("LicenseStatus")]
        public global::System.String LicenseStatus
        {
          // The setter reports the value through SetValue before storing it; the getter returns
          // only the stored field.
          set 
          {
            this.SetValue("LicenseStatus", value);
            this._LicenseStatus = value;
          }
          get
          {
            return this._LicenseStatus;
          }
        }
       
        private global::System.Nullable<global::System.Int32> _NodeID;

        /// <summary>
        /// NodeID is the only property marked as the key of this entity.
        /// </summary>
        [PropertyAttribute("NodeID", Key=true)]
        public global::System.Nullable<global::System.Int32> NodeID
        {
          set 
          {
            this.SetValue("NodeID", value);
            this._NodeID = value;
          }
          get
          {
            return this._NodeID;
          }
        }
       
        private global::System.Nullable<global::System.Int32> _Status;
    
        [PropertyAttribute("Status")]
        public global::System.Nullable<global::System.Int32> Status
        {
          set 
          {
            this.SetValue("Status", value);
            this._Status = value;
          }
          get
          {
            return this._Status;
          }
        }
       
        /// <summary>
        /// Filled only by GetOrionNode and read by AssociatedOrionNode; it is null until
        /// GetOrionNode has run.
        /// </summary>
        private List<object> _OrionNode;
    
        /// <summary>
        /// The type here is Orion.Nodes from the enclosing namespace, not this OLM Nodes class, and
        /// nothing in this class assigns the property.
        /// </summary>
        [PropertyAttribute("OrionNode", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes OrionNode { get; set; }
    
        [PropertyAttribute("AssociatedOrionNode", NavigationPropertyCollection=true)]
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedOrionNode 
        {
            // Casts the cached rows back to Orion.Nodes and returns a fresh copy; it never
            // queries, so it reflects only the most recent GetOrionNode call.
            get
            {
                var list = CastCollection<Orion.Nodes>(this._OrionNode);
                if (list != null)
                {
                    return list.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null context or a null or empty Uri, then lists every
        /// Orion.Nodes entity whose LogNode Uri equals this Uri. It stores the rows in the cache
        /// and returns the same rows as a typed list.
        /// </summary>
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetOrionNode (SwisContext ctx)
        {
            if (ctx == null) 
            {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri)) 
            {
                throw new ArgumentNullException("Uri");
            }
            var data = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>()
                     .Where(p => p.LogNode.Uri == this.Uri)
                     .ToList();
            this._OrionNode = CastCollection<object>(data);
            return data;
        }
        #endregion

        #region static methods implementation
        /// <summary>
        /// Invokes the DisableLogMonitoring verb on the Orion.OLM.Nodes entity, passing the
        /// parameters array in the order given, and returns the result as T.
        /// </summary>
        public static T DisableLogMonitoring<T>(SwisContext db, params object[] parameters) 
        {
            return SwisEntity.Invoke<T>(db, "Orion.OLM.Nodes", "DisableLogMonitoring", parameters);
        }

        /// <summary>
        /// Same invocation as the generic overload, with the result requested as object and then
        /// discarded.
        /// </summary>
        public static void DisableLogMonitoring(SwisContext db, params object[] parameters) 
        {
            SwisEntity.Invoke<object>(db, "Orion.OLM.Nodes", "DisableLogMonitoring", parameters);
        }
        /// <summary>
        /// Mirrors DisableLogMonitoring with the EnableLogMonitoring verb name; the arguments are
        /// not checked here.
        /// </summary>
        public static T EnableLogMonitoring<T>(SwisContext db, params object[] parameters) 
        {
            return SwisEntity.Invoke<T>(db, "Orion.OLM.Nodes", "EnableLogMonitoring", parameters);
        }

        public static void EnableLogMonitoring(SwisContext db, params object[] parameters) 
        {
            SwisEntity.Invoke<object>(db, "Orion.OLM.Nodes", "EnableLogMonitoring", parameters);
        }

        public static Nodes Create (SwisContext db, Nodes entityToCreate) {
            return SwisEntity.Create<Nodes>(db, "Orion.OLM.Nodes", entityToCreate);
        }
    
        public Nodes Create (SwisContext db) {
            return SwisEntity.Create<Nodes>(db, "Orion.OLM.Nodes", this);
        }

        /// <summary>
        /// Looks up a Nodes entity by the Uri the caller supplies; the instance overload uses this
        /// object's Uri.
        /// </summary>
        public static Nodes Read(SwisContext db, string Uri) {
            return SwisEntity.Read<Nodes>(db, Uri);
        }
    
        public Nodes Read (SwisContext db) {
            return SwisEntity.Read<Nodes>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is forwarded unchanged to SwisEntity.Update.
        /// </summary>
        public static void Update (SwisContext db, Nodes entityToUpdate, string[] propertySet =null) {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update (SwisContext db,string[] propertySet =null) {
            SwisEntity.Update(db, this, propertySet);
        }
    
        public static void Delete (SwisContext db, Nodes entityToDelete) {
            SwisEntity.Delete(db, entityToDelete);
        }
    
        public static void BulkDelete (SwisContext db, Nodes[] entitiesToDelete) {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete (SwisContext db) {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}

/*
 * Maps one polling-assignment record onto a typed object keyed by both InstanceID and
 * TechnologyPollingID, with InstanceID tied to the NetObjectID source field by propertyMapping.
 * Each of the four scalar setters passes the new value through SetValue and then keeps it in a
 * backing field. Three relations (Node, TechnologyPolling, Volume) each pair a plain property with
 * a list cache that only the matching Get method fills, by querying the context with this object's
 * Uri. Four named operations come in a generic form that returns the result as T and a void form
 * that discards it, and all of them forward to Entity.Invoke under this entity's name; create,
 * read, update and delete forward to the shared Entity helpers.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Linq;
    using global::System.Linq.Expressions;
    using global::System.Threading.Tasks;
    using ValteMex.InformationService.Linq.Plugins.OLM.System;

    /// <summary>
    /// The entity name here is repeated as a literal in every Invoke and Create call below, so all
    /// copies must change together.
    /// </summary>
    [EntityAttribute("Orion.TechnologyPollingAssignments")]
    public class TechnologyPollingAssignments : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        public TechnologyPollingAssignments(): base()
        {
            // Here the property name and the source field differ: the InstanceID property maps to
            // the NetObjectID field, so the mapping key is InstanceID and not the field name.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>(){
                                                                                                  { "Enabled", "Orion.TechnologyPollingAssignments.Enabled" },
                                                                                                  { "InstanceID", "Orion.TechnologyPollingAssignments.NetObjectID" },
                                                                                                  { "TargetEntity", "Orion.TechnologyPollingAssignments.TargetEntity" },
                                                                                                  { "TechnologyPollingID", "Orion.TechnologyPollingAssignments.TechnologyPollingID" }
                                                                                              };
        }

        /// <summary>
        /// Nullable, so null stands for "not assigned" apart from an explicit false.
        /// </summary>
        private global::System.Nullable<bool> _Enabled;
        [PropertyAttribute("Enabled")]
        public global::System.Nullable<bool> Enabled
        {
            get
            {
                return this._Enabled;
            }
            set
            {
                   // SetValue runs first, so if it throws, the field and the getter keep the
                   // previous value.
                   this.SetValue("Enabled", value);
                this._Enabled = value;
            }
        }

        private global::System.Nullable<int> _InstanceID;
        /// <summary>
        /// One of two properties marked Key = true, with TechnologyPollingID, so a record is
        /// identified by the pair and not by either alone.
        /// </summary>
        [PropertyAttribute("InstanceID", Key = true)]
        public global::System.Nullable<int> InstanceID
        {
            get
            {
                return this._InstanceID;
            }
            set
            {
                   // Passes the property name InstanceID, matching the mapping key rather than the
                   // NetObjectID field it maps to.
                   this.SetValue("InstanceID", value);
                this._InstanceID = value;
            }
        }

        private string _TargetEntity;
        [PropertyAttribute("TargetEntity")]
        public string TargetEntity
        {
            get
            {
                return this._TargetEntity;
            }
            set
            {
                   this.SetValue("TargetEntity", value);
                this._TargetEntity = value;
            }
        }

        private string _TechnologyPollingID;
        /// <summary>
        /// The second key, and the same name and key setting that TechnologyPolling uses for its
        /// own key.
        /// </summary>
        [PropertyAttribute("TechnologyPollingID", Key = true)]
        public string TechnologyPollingID
        {
            get
            {
                return this._TechnologyPollingID;
            }
            set
            {
                   this.SetValue("TechnologyPollingID", value);
                this._TechnologyPollingID = value;
            }
        }

        // Navigation Properties

        [PropertyAttribute("Node", NavigationProperty = true)]
        public Nodes Node
        {
            // An auto-property that never calls SetValue, unlike the scalar setters.
            get;
            set;
        }

        /// <summary>
        /// Filled only by GetNode and stored as objects. AssociatedNode casts it back to Nodes on
        /// each read.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Node;
        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<Nodes> AssociatedNode
        {
            get
            {
                // ToList gives each caller a new list, so changes to the result do not reach the
                // cached field.
                var tmp = this.CastCollection<Nodes>(this._Node);
                if (tmp != null)
                {
                    return tmp.ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// Throws for a null context or a null or empty Uri, then queries, replaces the cache and
        /// returns the typed list.
        /// </summary>
        public global::System.Collections.Generic.List<Nodes> GetNode(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException(nameof(ctx));
            }

            // An empty string counts as missing here, and the exception names Uri.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException(nameof(this.Uri));
            }

            // Runs the query immediately. Nodes are kept when their TechnologyPollingAssignments
            // relation has this object's Uri.
            var tmp = ctx.Entity<Nodes>().Where(p => p.TechnologyPollingAssignments.Uri == this.Uri).ToList();
            // Overwritten on every call, so the cache holds only the most recent query.
            this._Node = this.CastCollection<object>(tmp);

            return tmp;
        }

        [PropertyAttribute("TechnologyPolling", NavigationProperty = true)]
        public TechnologyPolling TechnologyPolling
        {
            get;
            set;
        }

        /// <summary>
        /// Filled only by GetTechnologyPolling.
        /// </summary>
        private global::System.Collections.Generic.List<object> _TechnologyPolling;
        [PropertyAttribute("AssociatedTechnologyPolling", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<TechnologyPolling> AssociatedTechnologyPolling
        {
            get
            {
                var tmp = this.CastCollection<TechnologyPolling>(this._TechnologyPolling);
                if (tmp != null)
                {
                    return tmp.ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// Same checks and caching as GetNode, aimed at TechnologyPolling objects.
        /// </summary>
        public global::System.Collections.Generic.List<TechnologyPolling> GetTechnologyPolling(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException(nameof(ctx));
            }

            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException(nameof(this.Uri));
            }

            // Filters through TechnologyPolling.Assignments, the single-valued navigation property
            // on that class, comparing its Uri with this one.
            var tmp = ctx.Entity<TechnologyPolling>().Where(p => p.Assignments.Uri == this.Uri).ToList();
            this._TechnologyPolling = this.CastCollection<object>(tmp);

            return tmp;
        }

        [PropertyAttribute("Volume", NavigationProperty = true)]
        public Volumes Volume
        {
            get;
            set;
        }

        /// <summary>
        /// Filled only by GetVolume.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Volume;
        [PropertyAttribute("AssociatedVolume", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<Volumes> AssociatedVolume
        {
            get
            {
                var tmp = this.CastCollection<Volumes>(this._Volume);
                if (tmp != null)
                {
                    return tmp.ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// Same checks and caching as GetNode, aimed at Volumes objects.
        /// </summary>
        public global::System.Collections.Generic.List<Volumes> GetVolume(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException(nameof(ctx));
            }

            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException(nameof(this.Uri));
            }

            // Keeps volumes whose TechnologyPollingAssignments relation has this object's Uri.
            var tmp = ctx.Entity<Volumes>().Where(p => p.TechnologyPollingAssignments.Uri == this.Uri).ToList();
            this._Volume = this.CastCollection<object>(tmp);

            return tmp;
        }

        /// <summary>
        /// The parameters array is passed to Invoke as is; a call with no extra arguments sends an
        /// empty array. The result is returned typed as T.
        /// </summary>
        public static T DisableAssignments<T>(SwisContext db, params object[] parameters)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Invoke<T>(db, "Orion.TechnologyPollingAssignments", "DisableAssignments", parameters);
        }

        /// <summary>
        /// Void form: calls Invoke with T as object and drops the result.
        /// </summary>
        public static void DisableAssignments(SwisContext db, params object[] parameters)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Invoke<object>(db, "Orion.TechnologyPollingAssignments", "DisableAssignments", parameters);
        }

        /// <summary>
        /// Same forwarding as DisableAssignments, under a different operation name.
        /// </summary>
        public static T DisableAssignmentsOnNetObjects<T>(SwisContext db, params object[] parameters)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Invoke<T>(db, "Orion.TechnologyPollingAssignments", "DisableAssignmentsOnNetObjects", parameters);
        }

        public static void DisableAssignmentsOnNetObjects(SwisContext db, params object[] parameters)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Invoke<object>(db, "Orion.TechnologyPollingAssignments", "DisableAssignmentsOnNetObjects", parameters);
        }

        /// <summary>
        /// Generic form of EnableAssignments, returning Invoke's result as T.
        /// </summary>
        public static T EnableAssignments<T>(SwisContext db, params object[] parameters)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Invoke<T>(db, "Orion.TechnologyPollingAssignments", "EnableAssignments", parameters);
        }

        public static void EnableAssignments(SwisContext db, params object[] parameters)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Invoke<object>(db, "Orion.TechnologyPollingAssignments", "EnableAssignments", parameters);
        }

        /// <summary>
        /// Generic form of EnableAssignmentsOnNetObjects, forwarding the parameters unchanged.
        /// </summary>
        public static T EnableAssignmentsOnNetObjects<T>(SwisContext db, params object[] parameters)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Invoke<T>(db, "Orion.TechnologyPollingAssignments", "EnableAssignmentsOnNetObjects", parameters);
        }

        public static void EnableAssignmentsOnNetObjects(SwisContext db, params object[] parameters)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Invoke<object>(db, "Orion.TechnologyPollingAssignments", "EnableAssignmentsOnNetObjects", parameters);
        }

        /// <summary>
        /// Sends the given object with the entity name literal to the shared creator.
        /// </summary>
        public static TechnologyPollingAssignments Create(SwisContext db, TechnologyPollingAssignments entityToCreate)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<TechnologyPollingAssignments>(db, "Orion.TechnologyPollingAssignments", entityToCreate);
        }

        public TechnologyPollingAssignments Create(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<TechnologyPollingAssignments>(db, "Orion.TechnologyPollingAssignments", this);
        }

        public static TechnologyPollingAssignments Read(SwisContext db, string Uri)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<TechnologyPollingAssignments>(db, Uri);
        }

        /// <summary>
        /// Uses this object's Uri and returns the result without assigning any field of this
        /// object.
        /// </summary>
        public TechnologyPollingAssignments Read(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<TechnologyPollingAssignments>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is the default and goes to Entity.Update unchanged.
        /// </summary>
        public static void Update(SwisContext db, TechnologyPollingAssignments entityToUpdate, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, TechnologyPollingAssignments entityToDelete)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// The typed array is passed as object[] through array covariance, so no copy is made and
        /// the same instances are sent.
        /// </summary>
        public static void BulkDelete(SwisContext db, TechnologyPollingAssignments[] entitiesToDelete)
        {
            SwisContext by = db;
            object[] objects = entitiesToDelete;
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.BulkDelete(by, objects);
        }

        /// <summary>
        /// Instance form of Delete that sends this object.
        /// </summary>
        public void Delete(SwisContext db)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Delete(db, this);
        }

    }

}

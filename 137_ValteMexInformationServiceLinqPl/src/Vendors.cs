/*
 * Maps one vendor record onto a typed object keyed by Name, with an Icon string beside it. Each
 * setter passes the new value through SetValue before keeping it in a backing field. The class
 * derives from ExtensionEntity, while its create, read, update and delete members still call the
 * static helpers on Entity. One relation, Nodes, pairs a plain property with a list cache that
 * only GetNodes fills, by querying the context with this object's Uri.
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
    /// The base class here is ExtensionEntity, not the Entity that the other classes in this
    /// namespace derive from.
    /// </summary>
    [EntityAttribute("Orion.Vendors")]
    public class Vendors : ValteMex.InformationService.Linq.Plugins.OLM.System.ExtensionEntity, ISwisEntity
    {
        public Vendors(): base()
        {
            // Description, DisplayName and Name all map to the single Name field, so three keys
            // share one source column. Only Name and Icon have typed properties.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>(){
                                                                                                  { "Description", "dbo.Vendors.Name" },
                                                                                                  { "DisplayName", "dbo.Vendors.Name" },
                                                                                                  { "Icon", "dbo.Vendors.Icon" },
                                                                                                  { "Name", "dbo.Vendors.Name" }
                                                                                              };
        }

        private string _Icon;
        [PropertyAttribute("Icon")]
        public string Icon
        {
            get
            {
                return this._Icon;
            }
            set
            {
                   // SetValue runs first, so if it throws, the field keeps its old value.
                   this.SetValue("Icon", value);
                this._Icon = value;
            }
        }

        private string _Name;
        /// <summary>
        /// The only key, and the same field that Description and DisplayName map to.
        /// </summary>
        [PropertyAttribute("Name", Key = true)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                   this.SetValue("Name", value);
                this._Name = value;
            }
        }

        // Navigation Properties

        [PropertyAttribute("Nodes", NavigationProperty = true)]
        public Nodes Nodes
        {
            // An auto-property that never calls SetValue, unlike Icon and Name.
            get;
            set;
        }

        /// <summary>
        /// Filled only by GetNodes and held as objects until AssociatedNodes casts them back.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Nodes;
        [PropertyAttribute("AssociatedNodes", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<Nodes> AssociatedNodes
        {
            get
            {
                // ToList gives each reader a new list, so edits to it do not reach the cache.
                var tmp = this.CastCollection<Nodes>(this._Nodes);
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
        public global::System.Collections.Generic.List<Nodes> GetNodes(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException(nameof(ctx));
            }

            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException(nameof(this.Uri));
            }

            // Runs the query at once. Nodes are kept when their VendorInfo relation has this
            // vendor's Uri.
            var tmp = ctx.Entity<Nodes>().Where(p => p.VendorInfo.Uri == this.Uri).ToList();
            // Overwritten on every call, so only the latest query is cached.
            this._Nodes = this.CastCollection<object>(tmp);

            return tmp;
        }

        /// <summary>
        /// Passes the entity name literal and the given object to the shared creator on Entity.
        /// </summary>
        public static Vendors Create(SwisContext db, Vendors entityToCreate)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<Vendors>(db, "Orion.Vendors", entityToCreate);
        }

        public Vendors Create(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<Vendors>(db, "Orion.Vendors", this);
        }

        public static Vendors Read(SwisContext db, string Uri)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<Vendors>(db, Uri);
        }

        /// <summary>
        /// Reads by this object's Uri and returns the result. No field of this object is assigned.
        /// </summary>
        public Vendors Read(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<Vendors>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is the default and is forwarded unchanged.
        /// </summary>
        public static void Update(SwisContext db, Vendors entityToUpdate, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Vendors entityToDelete)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// The typed array goes on as object[] through covariance, with no copy made.
        /// </summary>
        public static void BulkDelete(SwisContext db, Vendors[] entitiesToDelete)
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

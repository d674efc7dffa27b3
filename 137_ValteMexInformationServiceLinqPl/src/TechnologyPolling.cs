/*
 * Maps one technology-polling record of the entity store onto a typed object. Three of the five
 * source fields named in propertyMapping get typed properties, and each setter passes the new
 * value through SetValue before keeping it in a backing field. Two relations, Assignments and
 * Technology, each pair a plain property with a list cache that only the matching Get method
 * fills, by querying the context with this object's Uri. The create, read, update and delete
 * members only forward to the shared static helpers on Entity: the static forms take the target
 * object and the instance forms pass this.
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
    /// The entity name in this attribute is written again as a literal in both Create methods, so
    /// the two copies have to be changed together.
    /// </summary>
    [EntityAttribute("Orion.TechnologyPolling")]
    public class TechnologyPolling : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        public TechnologyPolling(): base()
        {
            // Keys are the names used by PropertyAttribute and SetValue, and values are qualified
            // source field names. Description and DisplayName both point at the same DisplayName
            // field and have no typed property in this class.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>(){
                                                                                                  { "Description", "Orion.TechnologyPolling.DisplayName" },
                                                                                                  { "DisplayName", "Orion.TechnologyPolling.DisplayName" },
                                                                                                  { "Priority", "Orion.TechnologyPolling.Priority" },
                                                                                                  { "TechnologyID", "Orion.TechnologyPolling.TechnologyID" },
                                                                                                  { "TechnologyPollingID", "Orion.TechnologyPolling.TechnologyPollingID" }
                                                                                              };
        }

        /// <summary>
        /// Nullable, so null is the value until something is assigned and stays distinct from a
        /// real priority of 0.
        /// </summary>
        private global::System.Nullable<int> _Priority;
        [PropertyAttribute("Priority")]
        public global::System.Nullable<int> Priority
        {
            get
            {
                return this._Priority;
            }
            set
            {
                   // SetValue runs before the field is written, so if it throws, the getter still
                   // returns the old value. The name passed matches the PropertyAttribute name and
                   // the propertyMapping key.
                   this.SetValue("Priority", value);
                this._Priority = value;
            }
        }

        private string _TechnologyID;
        [PropertyAttribute("TechnologyID")]
        public string TechnologyID
        {
            get
            {
                return this._TechnologyID;
            }
            set
            {
                   this.SetValue("TechnologyID", value);
                this._TechnologyID = value;
            }
        }

        private string _TechnologyPollingID;
        /// <summary>
        /// The only property in this class marked Key = true.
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

        [PropertyAttribute("Assignments", NavigationProperty = true)]
        public TechnologyPollingAssignments Assignments
        {
            // An auto-property: unlike the scalar setters it never calls SetValue, so assigning it
            // is not passed to the base class.
            get;
            set;
        }

        /// <summary>
        /// Filled only by GetAssignments and held as objects. AssociatedAssignments casts it back
        /// on each read.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Assignments;
        [PropertyAttribute("AssociatedAssignments", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<TechnologyPollingAssignments> AssociatedAssignments
        {
            get
            {
                // ToList hands out a new list on each read, so a caller editing the result does
                // not change the cached field.
                var tmp = this.CastCollection<TechnologyPollingAssignments>(this._Assignments);
                if (tmp != null)
                {
                    return tmp.ToList();
                }

                return null;
            }
        }

        /// <summary>
        /// Throws if either the context or this object's Uri is missing. It then runs the query,
        /// replaces the cache and returns the typed list.
        /// </summary>
        public global::System.Collections.Generic.List<TechnologyPollingAssignments> GetAssignments(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException(nameof(ctx));
            }

            // An empty Uri is rejected the same way as a null one, and both throw
            // ArgumentNullException naming Uri.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException(nameof(this.Uri));
            }

            // ToList runs the query at once. Assignments are kept only when their
            // TechnologyPolling relation has the same Uri as this object.
            var tmp = ctx.Entity<TechnologyPollingAssignments>().Where(p => p.TechnologyPolling.Uri == this.Uri).ToList();
            // Every call overwrites the cache, so AssociatedAssignments reflects only the most
            // recent query.
            this._Assignments = this.CastCollection<object>(tmp);

            return tmp;
        }

        [PropertyAttribute("Technology", NavigationProperty = true)]
        public Technology Technology
        {
            get;
            set;
        }

        private global::System.Collections.Generic.List<object> _Technology;
        [PropertyAttribute("AssociatedTechnology", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<Technology> AssociatedTechnology
        {
            get
            {
                var tmp = this.CastCollection<Technology>(this._Technology);
                if (tmp != null)
                {
                    return tmp.ToList();
                }

                return null;
            }
        }

        public global::System.Collections.Generic.List<Technology> GetTechnology(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException(nameof(ctx));
            }

            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException(nameof(this.Uri));
            }

            // Same pattern as GetAssignments, filtering on the TechnologyPollings relation of each
            // Technology.
            var tmp = ctx.Entity<Technology>().Where(p => p.TechnologyPollings.Uri == this.Uri).ToList();
            this._Technology = this.CastCollection<object>(tmp);

            return tmp;
        }

        /// <summary>
        /// Passes the entity name literal and the given object to the shared creator and returns
        /// whatever it returns.
        /// </summary>
        public static TechnologyPolling Create(SwisContext db, TechnologyPolling entityToCreate)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<TechnologyPolling>(db, "Orion.TechnologyPolling", entityToCreate);
        }

        /// <summary>
        /// Instance form of Create that sends this object.
        /// </summary>
        public TechnologyPolling Create(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Create<TechnologyPolling>(db, "Orion.TechnologyPolling", this);
        }

        public static TechnologyPolling Read(SwisContext db, string Uri)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<TechnologyPolling>(db, Uri);
        }

        /// <summary>
        /// Reads by this object's Uri and returns the result. No field of this object is assigned
        /// here.
        /// </summary>
        public TechnologyPolling Read(SwisContext db)
        {
            return ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Read<TechnologyPolling>(db, this.Uri);
        }

        /// <summary>
        /// A null propertySet is the default and is passed on unchanged, so the choice of fields
        /// rests with Entity.Update.
        /// </summary>
        public static void Update(SwisContext db, TechnologyPolling entityToUpdate, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, TechnologyPolling entityToDelete)
        {
            ValteMex.InformationService.Linq.Plugins.OLM.System.Entity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// The array reaches BulkDelete through covariant conversion to object[], with no copy.
        /// Storing any non-TechnologyPolling object into it would throw ArrayTypeMismatchException.
        /// </summary>
        public static void BulkDelete(SwisContext db, TechnologyPolling[] entitiesToDelete)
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

/*
 * Wraps a technology record keyed by a string TechnologyID; this alias binds TechnologyPolling to
 * the OLM plugin's type. The constructor maps property names to qualified names, and each setter
 * reports its value to base.SetValue before storing it. GetTechnologyPollings loads the related
 * polling entities into a cache, which AssociatedTechnologyPollings then reads. Create, Read,
 * Update, Delete and BulkDelete forward to SwisEntity.
 */
using TechnologyPolling = ValteMex.InformationService.Linq.Plugins.OLM.Orion.TechnologyPolling;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    ///<summary>
    ///An entity representing the Orion.Technology SWIS schema entity (type).
    ///</summary>
    [EntityAttribute("Orion.Technology")]
    public class Technology : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public Technology()
        {
            // Description and DisplayName both map to the DisplayName qualified name, and neither
            // is declared in this class. TargetEntity and TechnologyID match their setters'
            // SetValue names.
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"Description", "Orion.Technology.DisplayName"},
                {"DisplayName", "Orion.Technology.DisplayName"},
                {"TargetEntity", "Orion.Technology.TargetEntity"},
                {"TechnologyID", "Orion.Technology.TechnologyID"}
            };
        }

        private string _TargetEntity;
        [PropertyAttribute("TargetEntity", Key = false)]
        public string TargetEntity
        {
            get { return _TargetEntity; }
            set
            {
                base.SetValue("TargetEntity", value);
                _TargetEntity = value;
            }
        }

        /// <summary>
        /// The key is a string, so a null or empty ID is not rejected here; the setter passes it to
        /// SetValue as given.
        /// </summary>
        private string _TechnologyID;
        [PropertyAttribute("TechnologyID", Key = true)]
        public string TechnologyID
        {
            get { return _TechnologyID; }
            set
            {
                base.SetValue("TechnologyID", value);
                _TechnologyID = value;
            }
        }

        /// <summary>
        /// This cache stays null until GetTechnologyPollings runs, and each call replaces it whole.
        /// The TechnologyPollings auto-property below is never set from it.
        /// </summary>
        private List<Object> _TechnologyPollings;

        [PropertyAttribute("TechnologyPollings", NavigationProperty = true)]
        public TechnologyPolling TechnologyPollings { get; set; }

        [PropertyAttribute("AssociatedTechnologyPollings", NavigationPropertyCollection = true)]
        public List<TechnologyPolling> AssociatedTechnologyPollings
        {
            get
            {
                // Each read returns a fresh list from ToList, or null when the cast gives null.
                List<TechnologyPolling> items = CastCollection<TechnologyPolling>(_TechnologyPollings);
                return items == null ? null : items.ToList();
            }
        }

        /// <summary>
        /// Rejects a null context, or a null or empty Uri, with ArgumentNullException before any
        /// query runs. It then fetches every TechnologyPolling whose Technology navigation has this
        /// Uri, runs the query at once with ToList, caches the list and returns it.
        /// </summary>
        public List<TechnologyPolling> GetTechnologyPollings(SwisContext ctx)
        {
            if (ctx == null)
                throw new ArgumentNullException("ctx");

            if (string.IsNullOrEmpty(Uri))
                throw new ArgumentNullException("Uri");

            var technologyPolling = ctx.Entity<TechnologyPolling>().Where(p => p.Technology.Uri == Uri).ToList();

            _TechnologyPollings = CastCollection<Object>(technologyPolling);
            return technologyPolling;
        }

        public static Technology Create(SwisContext db, Technology entityToCreate)
        {
            return SwisEntity.Create<Technology>(db, "Orion.Technology", entityToCreate);
        }

        public Technology Create(SwisContext db)
        {
            return SwisEntity.Create<Technology>(db, "Orion.Technology", this);
        }

        public static Technology Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Technology>(db, Uri);
        }

        public Technology Read(SwisContext db)
        {
            return SwisEntity.Read<Technology>(db, this.Uri);
        }

        public static void Update(SwisContext db, Technology entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Technology entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, Technology[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

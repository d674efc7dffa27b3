using Report = ValteMex.InformationService.Linq.Plugins.OLM.Orion.Report;
using EventTypes = ValteMex.InformationService.Linq.Plugins.OLM.Orion.EventTypes;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    /// <summary>
    /// Entity for Orion.Features, keyed by Name, with links to event types, reports and view
    /// groups.
    /// </summary>
    [Entity("Orion.Features")]
    public class Features: Entity, ISwisEntity
    {
        #region Store Properties

        private bool? _Enabled;
        private string _Name;
        private List<object> _Events;
        private List<object> _Reports;
        private List<object> _ViewGroup;

        #endregion

        public Features()
        {
            // Only Enabled and Name have column mappings; the navigation properties have none.
            this.propertyMapping = new Dictionary<string, string>
            {
                {"Enabled", "dbo.OrionFeatures.Enabled" },
                {"Name", "dbo.OrionFeatures.Name" }
            }; 
        }

        #region Exposed Properties

        [Property("Enabled", Key=false)]
        public bool? Enabled { get { return _Enabled; } set { SetValue("Enabled", value); _Enabled = value; } }
        [Property("Name", Key=true)]
        public string Name { get { return _Name; } set { SetValue("Name", value); _Name = value; } }
        /// <summary>
        /// The single-valued Events navigation property and the AssociatedEvents collection are
        /// separate; this one is a plain auto-property and is not filled by GetEvents.
        /// </summary>
        [Property("Events", NavigationProperty = true)]
        public EventTypes Events { get; set; }
        [Property("AssociatedEvents", NavigationPropertyCollection=true)]
        public List<EventTypes> AssociatedEvents
        {
            get
            {
                // Returns null until GetEvents has run at least once; after that it returns a
                // fresh list copied from the cached collection.
                var events = this.CastCollection<EventTypes>(_Events);
                return events == null ? null : events.ToList();
            }
        }

        public List<EventTypes> GetEvents(SwisContext ctx)
        {
            // Both checks run before the query, so a null context or an entity without a Uri
            // throws ArgumentNullException instead of running a query with no filter.
            if (ctx == null) { throw new ArgumentNullException("ctx"); }

            if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }

            // Selects the event types whose OrionFeature Uri equals this entity's Uri, and caches
            // them so AssociatedEvents can return them.
            List<EventTypes> results = ctx.Entity<EventTypes>().Where(p => p.OrionFeature.Uri == Uri).ToList();
            // Each call replaces the cache with the latest query result, so an empty result clears
            // earlier results.
            this._Events = this.CastCollection<object>(results);
            return results;
        }
        [Property("Reports", NavigationProperty = true)]
        public Report Reports { get; set; }
        [Property("AssociatedReports", NavigationPropertyCollection=true)]
        public List<Report> AssociatedReports
        {
            get
            {
                // Null until GetReports fills the cache.
                var events = this.CastCollection<Report>(_Reports);
                return events == null ? null : events.ToList();
            }
        }

        public List<Report> GetReports(SwisContext ctx)
        {
            if (ctx == null) { throw new ArgumentNullException("ctx"); }

            if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }

            // Same pattern as GetEvents: the query is filtered on the OrionFeature link, and the
            // result is both cached and returned.
            List<Report> results = ctx.Entity<Report>().Where(p => p.OrionFeature.Uri == Uri).ToList();
            this._Reports = this.CastCollection<object>(results);
            return results;
        }
        [Property("ViewGroup", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup ViewGroup { get; set; }
        [Property("AssociatedViewGroup", NavigationPropertyCollection=true)]
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup> AssociatedViewGroup
        {
            get
            {
                // Null until GetViewGroup fills the cache.
                var events = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup>(_ViewGroup);
                return events == null ? null : events.ToList();
            }
        }

        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup> GetViewGroup(SwisContext ctx)
        {
            if (ctx == null) { throw new ArgumentNullException("ctx"); }

            if (string.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }

            // Loads the view groups linked to this feature and replaces the cached list.
            List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup> results = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup>().Where(p => p.OrionFeature.Uri == Uri).ToList();
            this._ViewGroup = this.CastCollection<object>(results);
            return results;
        }


        #endregion
        #region Invoke Routines

        /* 
         * Invokes the Refresh verb.
         * All parameters are sent as parameters to the verb
         */
        public static T Refresh<T>(SwisContext db, params object[] parameters)
        {
            // Calls the Refresh verb on Orion.Features, passing the parameters in the order given,
            // and converts the result to T.
            return SwisEntity.Invoke<T>(db, "Orion.Features", "Refresh", parameters);
        }
        /* 
         * Invokes the Refresh verb.
         * All parameters are sent as parameters to the verb
         */
        public static void Refresh(SwisContext db, params object[] parameters)
        {
            // Same verb call; the result is read as an object and thrown away.
            SwisEntity.Invoke<object>(db, "Orion.Features", "Refresh", parameters);
        }

        #endregion
        #region Create/Read/Update/Delete Routines

        /* 
         * Creates a new record on the Database and this entity
         */
        public static Features Create(SwisContext db, Features entityToCreate)
        {
            return SwisEntity.Create<Features>(db, "Orion.Features", entityToCreate);
        }
        /* 
         * Creates a new record on the Database using this entity
         */
        public new Features Create(SwisContext db)
        {
            return SwisEntity.Create<Features>(db, "Orion.Features", this);
        }

        /* 
         * Reads data into a new instance of this entity
         */
        public static Features Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Features>(db, Uri);
        }
        /* 
         * Reads data for the Uri of this entity into a new instance
         */
        public new Features Read(SwisContext db)
        {
            return SwisEntity.Read<Features>(db, Uri);
        }

        /* 
         * Updates a record in the database using the values in the entity supplied
         */
        public static void Update(SwisContext db, Features entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /* 
         * Updates a record in the database using the values in entity
         */
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /* 
         * Deletes a record in the database that matches the Uri supplied in the supplied entity
         */
        public static void Delete(SwisContext db, Features entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
		
		/*
         * Batch Deletes a group of records in the database using the values in entities
         */
        public static void BulkDelete(SwisContext db, Features[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		
        /* 
         * Deletes a record in the database that matches the Uri supplied in entity
         */
        public new void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion
    }
}

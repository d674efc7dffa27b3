/*
 * Models a record that holds a ReportJobID and a URL string, mapped to columns of the dbo
 * ReportJobUrls table. Both setters forward the new value through SetValue and then cache it, and
 * the getters return only the cached field. No property is marked Key. The static and instance
 * create, read, update and delete members delegate straight to SwisEntity.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM.System;



namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ReportJobUrls")]
    public class ReportJobUrls : Entity, ISwisEntity
    {
        public ReportJobUrls()
        {
            // The keys are the property names used by the attributes and SetValue calls, and the
            // values are dbo table and column paths.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "ReportJobID", "dbo.ReportJobUrls.ReportJobID" },
                { "URL", "dbo.ReportJobUrls.URL" },
            };
        }

        int? _ReportJobID;
        [PropertyAttribute("ReportJobID")]
        public int? ReportJobID
        {
            get
            {
                return _ReportJobID;
            }
            set 
            {
                // SetValue is called first, and the field is written afterwards, so the getter
                // shows the new value only once both lines have run.
                this.SetValue("ReportJobID", value);
                _ReportJobID = value;
            }
        }
        
        /// <summary>
        /// URL is a plain string with no format check in this class, so any value the caller sets
        /// is passed to SetValue as given.
        /// </summary>
        string _URL;
        [PropertyAttribute("URL")]
        public string URL
        {
            get
            {
                return _URL;
            }
            set 
            {
                this.SetValue("URL", value);
                _URL = value;
            }
        }

        public static ReportJobUrls Create(SwisContext db, ReportJobUrls entityToCreate)
        {
        	// The entity name string must stay equal to the EntityAttribute name on this class.
        	return SwisEntity.Create<ReportJobUrls>(db, "Orion.ReportJobUrls", entityToCreate);
        }

        public ReportJobUrls Create(SwisContext db)
        {
        	return SwisEntity.Create<ReportJobUrls>(db, "Orion.ReportJobUrls", this);
        }

        public static ReportJobUrls Read(SwisContext db, string Uri)
        {
		    return SwisEntity.Read<ReportJobUrls>(db, Uri);
        }
        
        public ReportJobUrls Read(SwisContext db)
        {
		    // Depends on this instance's Uri, which must be set, for example by an earlier Read,
		    // before calling.
		    return SwisEntity.Read<ReportJobUrls>(db, this.Uri);
        }


        public static void Update(SwisContext db, ReportJobUrls entityToUpdate, string[] propertySet = null)
        {
        	// A null propertySet, the default, reaches SwisEntity.Update unchanged.
        	SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
        	SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ReportJobUrls entityToDelete)
        {
        	SwisEntity.Delete(db, entityToDelete);
        }

		public static void BulkDelete(SwisContext db, ReportJobUrls[] entitiesToDelete)
		{
			// The whole array goes to SwisEntity.BulkDelete in one call.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

        public void Delete(SwisContext db)
        {
        	SwisEntity.Delete(db, this);
        }
    }
}

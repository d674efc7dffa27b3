/*
 * Pairs a ReportID with a ReportJobID in a typed entity whose two nullable integer properties map
 * to columns of the dbo ReportJobDefinitions table. Each setter reports the value through SetValue
 * before caching it in its field. Unlike ReportJobData, no property here is marked Key. The
 * create, read, update and delete members forward directly to SwisEntity with the entity name from
 * the EntityAttribute.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM.System;



namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ReportJobDefinitions")]
    public class ReportJobDefinitions : Entity, ISwisEntity
    {
        public ReportJobDefinitions()
        {
            // The mapping keys must match the names used in the PropertyAttribute and SetValue
            // calls. The values here are dbo table and column paths, not entity paths.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "ReportID", "dbo.ReportJobDefinitions.ReportID" },
                { "ReportJobID", "dbo.ReportJobDefinitions.ReportJobID" },
            };
        }

        int? _ReportID;
        [PropertyAttribute("ReportID")]
        public int? ReportID
        {
            get
            {
                return _ReportID;
            }
            set 
            {
                // SetValue is called before the field is assigned, keeping the base class informed
                // of each change. The getter reflects only the cached field.
                this.SetValue("ReportID", value);
                _ReportID = value;
            }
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
                this.SetValue("ReportJobID", value);
                _ReportJobID = value;
            }
        }

        public static ReportJobDefinitions Create(SwisContext db, ReportJobDefinitions entityToCreate)
        {
        	// The static overload takes the entity to create as an argument. The instance overload
        	// below sends this instead, and both return what SwisEntity.Create gives back.
        	return SwisEntity.Create<ReportJobDefinitions>(db, "Orion.ReportJobDefinitions", entityToCreate);
        }

        public ReportJobDefinitions Create(SwisContext db)
        {
        	return SwisEntity.Create<ReportJobDefinitions>(db, "Orion.ReportJobDefinitions", this);
        }

        public static ReportJobDefinitions Read(SwisContext db, string Uri)
        {
		    return SwisEntity.Read<ReportJobDefinitions>(db, Uri);
        }
        
        public ReportJobDefinitions Read(SwisContext db)
        {
		    // Reads by this instance's Uri property, so the instance must already hold the Uri of
		    // an existing record.
		    return SwisEntity.Read<ReportJobDefinitions>(db, this.Uri);
        }


        public static void Update(SwisContext db, ReportJobDefinitions entityToUpdate, string[] propertySet = null)
        {
        	// When propertySet is left at its default of null, that null is what SwisEntity.Update
        	// receives.
        	SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
        	SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ReportJobDefinitions entityToDelete)
        {
        	SwisEntity.Delete(db, entityToDelete);
        }

		public static void BulkDelete(SwisContext db, ReportJobDefinitions[] entitiesToDelete)
		{
			// All entities in the array are handed to SwisEntity in a single BulkDelete call, not
			// deleted one by one here.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

        public void Delete(SwisContext db)
        {
        	SwisEntity.Delete(db, this);
        }
    }
}

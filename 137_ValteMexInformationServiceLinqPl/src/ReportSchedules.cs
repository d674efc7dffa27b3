/*
 * Models a record that pairs a FrequencyID with a ReportJobID, both nullable integers mapped to
 * columns of the dbo ReportSchedules table. Each setter sends the value through SetValue before
 * caching it, and each getter reads only the cache. No property is marked Key. The create, read,
 * update and delete members are thin wrappers over SwisEntity.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM.System;



namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ReportSchedules")]
    public class ReportSchedules : Entity, ISwisEntity
    {
        public ReportSchedules()
        {
            // The keys must match the PropertyAttribute and SetValue names below, and the values
            // are dbo table and column paths.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "FrequencyID", "dbo.ReportSchedules.FrequencyID" },
                { "ReportJobID", "dbo.ReportSchedules.ReportJobID" },
            };
        }

        int? _FrequencyID;
        [PropertyAttribute("FrequencyID")]
        public int? FrequencyID
        {
            get
            {
                return _FrequencyID;
            }
            set 
            {
                // SetValue is called before the field is assigned, so the base class receives the
                // value before the getter can return it.
                this.SetValue("FrequencyID", value);
                _FrequencyID = value;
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

        public static ReportSchedules Create(SwisContext db, ReportSchedules entityToCreate)
        {
        	// The entity name string has to match the EntityAttribute name. The instance overload
        	// passes this in place of an argument.
        	return SwisEntity.Create<ReportSchedules>(db, "Orion.ReportSchedules", entityToCreate);
        }

        public ReportSchedules Create(SwisContext db)
        {
        	return SwisEntity.Create<ReportSchedules>(db, "Orion.ReportSchedules", this);
        }

        public static ReportSchedules Read(SwisContext db, string Uri)
        {
		    return SwisEntity.Read<ReportSchedules>(db, Uri);
        }
        
        public ReportSchedules Read(SwisContext db)
        {
		    // Uses this instance's own Uri, so it must already be populated, for example by an
		    // earlier Read or Create.
		    return SwisEntity.Read<ReportSchedules>(db, this.Uri);
        }


        public static void Update(SwisContext db, ReportSchedules entityToUpdate, string[] propertySet = null)
        {
        	// With the default null propertySet, SwisEntity.Update receives null.
        	SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
        	SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ReportSchedules entityToDelete)
        {
        	SwisEntity.Delete(db, entityToDelete);
        }

		public static void BulkDelete(SwisContext db, ReportSchedules[] entitiesToDelete)
		{
			// The array is forwarded whole in a single BulkDelete call.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

        public void Delete(SwisContext db)
        {
        	SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Holds one report-job-data record as a typed entity with three properties, and the constructor
 * maps each of them to a qualified path. Every setter passes the new value to the base class
 * through SetValue and then stores it in its own field, and every getter reads only that field.
 * The Create, Read, Update, Delete and BulkDelete members come in static and instance pairs. Each
 * pair hands the entity and a SwisContext straight to SwisEntity and adds no logic of its own.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM.System;



namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ReportJobData")]
    public class ReportJobData : Entity, ISwisEntity
    {
        public ReportJobData()
        {
            // Each key is the property name that the PropertyAttribute and SetValue calls below
            // also use, and each value is the path it maps to. Here the paths are prefixed with
            // the entity name, not with a dbo table. Renaming a property therefore means changing
            // the attribute, the SetValue string and this entry together.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "JobsData", "Orion.ReportJobData.JobsData" },
                { "JobsDisplayName", "Orion.ReportJobData.JobsDisplayName" },
                { "ReportID", "Orion.ReportJobData.ReportID" },
            };
        }

        string _JobsData;
        [PropertyAttribute("JobsData")]
        public string JobsData
        {
            get
            {
                return _JobsData;
            }
            set 
            {
                // SetValue runs before the field is written, so the base class receives the value
                // first. A read through the getter returns the new value only after the next line
                // has stored it.
                this.SetValue("JobsData", value);
                _JobsData = value;
            }
        }
        
        string _JobsDisplayName;
        [PropertyAttribute("JobsDisplayName")]
        public string JobsDisplayName
        {
            get
            {
                return _JobsDisplayName;
            }
            set 
            {
                this.SetValue("JobsDisplayName", value);
                _JobsDisplayName = value;
            }
        }
        
        int? _ReportID;
        /// <summary>
        /// ReportID is the only property in this type marked Key = true, so it is the identifying
        /// property here. Because it is nullable, a freshly constructed instance holds null until
        /// it is set.
        /// </summary>
        [PropertyAttribute("ReportID", Key = true)]
        public int? ReportID
        {
            get
            {
                return _ReportID;
            }
            set 
            {
                this.SetValue("ReportID", value);
                _ReportID = value;
            }
        }

        public static ReportJobData Create(SwisContext db, ReportJobData entityToCreate)
        {
        	// The entity name passed here matches the EntityAttribute name on the class. The
        	// instance overload below passes this in place of a separate argument.
        	return SwisEntity.Create<ReportJobData>(db, "Orion.ReportJobData", entityToCreate);
        }

        public ReportJobData Create(SwisContext db)
        {
        	return SwisEntity.Create<ReportJobData>(db, "Orion.ReportJobData", this);
        }

        public static ReportJobData Read(SwisContext db, string Uri)
        {
		    return SwisEntity.Read<ReportJobData>(db, Uri);
        }
        
        public ReportJobData Read(SwisContext db)
        {
		    // Uses the Uri already held by this instance, so it only works as intended on an
		    // entity that carries one, such as the result of an earlier Read or Create.
		    return SwisEntity.Read<ReportJobData>(db, this.Uri);
        }


        public static void Update(SwisContext db, ReportJobData entityToUpdate, string[] propertySet = null)
        {
        	// The default null propertySet is handed to SwisEntity.Update as it stands. A
        	// caller-supplied array of property names is also passed on unchanged.
        	SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
        	SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ReportJobData entityToDelete)
        {
        	SwisEntity.Delete(db, entityToDelete);
        }

		public static void BulkDelete(SwisContext db, ReportJobData[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

        public void Delete(SwisContext db)
        {
        	SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Models a report job record with fourteen properties: names, titles, serialized data strings, an
 * enabled flag, a last-run time and account and website identifiers. The constructor maps each
 * property name to a path prefixed with the entity name. Each setter first passes the value to the
 * base class through SetValue and then caches it in a private field, and getters read only that
 * field. ReportJobID is the single key property. The remaining members are static and instance
 * wrappers that hand the entity, a SwisContext and, for Create, the entity name to SwisEntity.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM.System;



namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ReportJobs")]
    public class ReportJobs : Entity, ISwisEntity
    {
        public ReportJobs()
        {
            // Fourteen entries, one per property declared below. The key string must match that
            // property's PropertyAttribute name and its SetValue argument. A property missing from
            // this dictionary or misspelled in one place would no longer line up with the others.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "AccountID", "Orion.ReportJobs.AccountID" },
                { "ActionTitles", "Orion.ReportJobs.ActionTitles" },
                { "ActionsData", "Orion.ReportJobs.ActionsData" },
                { "Description", "Orion.ReportJobs.Description" },
                { "Enabled", "Orion.ReportJobs.Enabled" },
                { "FrequencyTitle", "Orion.ReportJobs.FrequencyTitle" },
                { "LastRun", "Orion.ReportJobs.LastRun" },
                { "Name", "Orion.ReportJobs.Name" },
                { "ReportJobID", "Orion.ReportJobs.ReportJobID" },
                { "ReportTitles", "Orion.ReportJobs.ReportTitles" },
                { "ReportsData", "Orion.ReportJobs.ReportsData" },
                { "SchedulesData", "Orion.ReportJobs.SchedulesData" },
                { "UrlData", "Orion.ReportJobs.UrlData" },
                { "WebsiteID", "Orion.ReportJobs.WebsiteID" },
            };
        }

        /// <summary>
        /// AccountID is typed as a string, unlike the integer identifiers in this class, so it is
        /// passed through as text.
        /// </summary>
        string _AccountID;
        [PropertyAttribute("AccountID")]
        public string AccountID
        {
            get
            {
                return _AccountID;
            }
            set 
            {
                // This order of SetValue first and then the field assignment repeats in every
                // setter of the class. The base class sees each change before the cached field is
                // updated.
                this.SetValue("AccountID", value);
                _AccountID = value;
            }
        }
        
        string _ActionTitles;
        [PropertyAttribute("ActionTitles")]
        public string ActionTitles
        {
            get
            {
                return _ActionTitles;
            }
            set 
            {
                this.SetValue("ActionTitles", value);
                _ActionTitles = value;
            }
        }
        
        string _ActionsData;
        [PropertyAttribute("ActionsData")]
        public string ActionsData
        {
            get
            {
                return _ActionsData;
            }
            set 
            {
                this.SetValue("ActionsData", value);
                _ActionsData = value;
            }
        }
        
        string _Description;
        [PropertyAttribute("Description")]
        public string Description
        {
            get
            {
                return _Description;
            }
            set 
            {
                this.SetValue("Description", value);
                _Description = value;
            }
        }
        
        /// <summary>
        /// Being bool?, Enabled has three states: true, false and null. A new instance holds null
        /// until the setter runs, so a check for false does not match an unset flag.
        /// </summary>
        bool? _Enabled;
        [PropertyAttribute("Enabled")]
        public bool? Enabled
        {
            get
            {
                return _Enabled;
            }
            set 
            {
                this.SetValue("Enabled", value);
                _Enabled = value;
            }
        }
        
        string _FrequencyTitle;
        [PropertyAttribute("FrequencyTitle")]
        public string FrequencyTitle
        {
            get
            {
                return _FrequencyTitle;
            }
            set 
            {
                this.SetValue("FrequencyTitle", value);
                _FrequencyTitle = value;
            }
        }
        
        /// <summary>
        /// LastRun is a nullable DateTime. It stays null on a new instance and is stored exactly as
        /// set, with no time-zone conversion in this class.
        /// </summary>
        DateTime? _LastRun;
        [PropertyAttribute("LastRun")]
        public DateTime? LastRun
        {
            get
            {
                return _LastRun;
            }
            set 
            {
                this.SetValue("LastRun", value);
                _LastRun = value;
            }
        }
        
        string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get
            {
                return _Name;
            }
            set 
            {
                this.SetValue("Name", value);
                _Name = value;
            }
        }
        
        int? _ReportJobID;
        /// <summary>
        /// ReportJobID is the only property marked Key = true in this class. ReportJobDefinitions,
        /// ReportJobUrls and ReportSchedules each carry a ReportJobID property with the same name.
        /// </summary>
        [PropertyAttribute("ReportJobID", Key = true)]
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
        
        string _ReportTitles;
        [PropertyAttribute("ReportTitles")]
        public string ReportTitles
        {
            get
            {
                return _ReportTitles;
            }
            set 
            {
                this.SetValue("ReportTitles", value);
                _ReportTitles = value;
            }
        }
        
        string _ReportsData;
        [PropertyAttribute("ReportsData")]
        public string ReportsData
        {
            get
            {
                return _ReportsData;
            }
            set 
            {
                this.SetValue("ReportsData", value);
                _ReportsData = value;
            }
        }
        
        string _SchedulesData;
        [PropertyAttribute("SchedulesData")]
        public string SchedulesData
        {
            get
            {
                return _SchedulesData;
            }
            set 
            {
                this.SetValue("SchedulesData", value);
                _SchedulesData = value;
            }
        }
        
        string _UrlData;
        [PropertyAttribute("UrlData")]
        public string UrlData
        {
            get
            {
                return _UrlData;
            }
            set 
            {
                this.SetValue("UrlData", value);
                _UrlData = value;
            }
        }
        
        /// <summary>
        /// WebsiteID is a nullable int, so null means it has not been set.
        /// </summary>
        int? _WebsiteID;
        [PropertyAttribute("WebsiteID")]
        public int? WebsiteID
        {
            get
            {
                return _WebsiteID;
            }
            set 
            {
                this.SetValue("WebsiteID", value);
                _WebsiteID = value;
            }
        }

        public static ReportJobs Create(SwisContext db, ReportJobs entityToCreate)
        {
        	// The entity name passed here must equal the EntityAttribute name. The instance
        	// overload below passes this in place of an argument.
        	return SwisEntity.Create<ReportJobs>(db, "Orion.ReportJobs", entityToCreate);
        }

        public ReportJobs Create(SwisContext db)
        {
        	return SwisEntity.Create<ReportJobs>(db, "Orion.ReportJobs", this);
        }

        public static ReportJobs Read(SwisContext db, string Uri)
        {
		    return SwisEntity.Read<ReportJobs>(db, Uri);
        }
        
        public ReportJobs Read(SwisContext db)
        {
		    // Reads by the Uri this instance already holds, so that Uri must be set beforehand.
		    return SwisEntity.Read<ReportJobs>(db, this.Uri);
        }


        public static void Update(SwisContext db, ReportJobs entityToUpdate, string[] propertySet = null)
        {
        	// The optional propertySet defaults to null and is forwarded unchanged to
        	// SwisEntity.Update.
        	SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
        	SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ReportJobs entityToDelete)
        {
        	SwisEntity.Delete(db, entityToDelete);
        }

		public static void BulkDelete(SwisContext db, ReportJobs[] entitiesToDelete)
		{
			// All entities in the array go to SwisEntity.BulkDelete in one call.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

        public void Delete(SwisContext db)
        {
        	// The instance form deletes this entity by passing this to SwisEntity.Delete.
        	SwisEntity.Delete(db, this);
        }
    }
}

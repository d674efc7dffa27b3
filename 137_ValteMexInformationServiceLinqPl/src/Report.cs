/*
 * Maps the Orion.Report entity, backed by dbo.ReportDefinitions columns and keyed by ReportID, to
 * an object whose setters report each change through SetValue and then store it. Two relations, to
 * ReportsCustomProperties and to Features, follow one pattern: a Get method queries the related
 * entity for rows linked to this Uri and caches the list, and an Associated property reads the
 * cache back. Besides the CRUD wrappers over SwisEntity, the class exposes three report verbs,
 * CreateReport, DuplicateReport and UpdateReport. Each passes its arguments to SwisEntity.Invoke
 * under the Orion.Report entity name.
 */
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.Report")]
    public class Report : Entity, ISwisEntity
    {
        private string _Category;
        private string _Definition;
        private string _Description;
        private string _LastRenderDuration;
        private string _LegacyPath;
        private string _LicenseFeatureName;
        private string _LimitationCategory;
        private string _ModuleTitle;
        private string _Name;
        private string _OrionFeatureName;
        private string _Owner;
        private string _RecipientList;
        /// <summary>
        /// ReportID is the key column and the only int? field; every other column here is a string.
        /// </summary>
        private int? _ReportID;
        private string _SubTitle;
        private string _Title;
        private string _Type;
        /// <summary>
        /// Both caches are assigned only in their Get methods and stay null until those run.
        /// </summary>
        private List<object> _CustomProperties;
        private List<object> _OrionFeature;

        public Report()
        {
            // DisplayName has no property of its own in this class and points at the same column
            // as the Name key, so both names resolve to dbo.ReportDefinitions.Name.
            propertyMapping = new Dictionary<string, string>
            {
                {"Category", "dbo.ReportDefinitions.Category"},
                {"Definition", "dbo.ReportDefinitions.Definition"},
                {"Description", "dbo.ReportDefinitions.Description"},
                {"DisplayName", "dbo.ReportDefinitions.Name"},
                {"LastRenderDuration", "dbo.ReportDefinitions.LastRenderDuration"},
                {"LegacyPath", "dbo.ReportDefinitions.LegacyPath"},
                {"LicenseFeatureName", "dbo.ReportDefinitions.LicenseFeatureName"},
                {"LimitationCategory", "dbo.ReportDefinitions.LimitationCategory"},
                {"ModuleTitle", "dbo.ReportDefinitions.ModuleTitle"},
                {"Name", "dbo.ReportDefinitions.Name"},
                {"OrionFeatureName", "dbo.ReportDefinitions.OrionFeatureName"},
                {"Owner", "dbo.ReportDefinitions.Owner"},
                {"RecipientList", "dbo.ReportDefinitions.RecipientList"},
                {"ReportID", "dbo.ReportDefinitions.ReportID"},
                {"SubTitle", "dbo.ReportDefinitions.SubTitle"},
                {"Title", "dbo.ReportDefinitions.Title"},
                {"Type", "dbo.ReportDefinitions.Type"}
            };
        }

        [PropertyAttribute("Category")]
        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                // SetValue comes first; if it throws, _Category keeps its previous value.
                SetValue("Category", value);
                _Category = value;
            }
        }

        [PropertyAttribute("Definition")]
        public string Definition
        {
            get
            {
                return _Definition;
            }
            set
            {
                SetValue("Definition", value);
                _Definition = value;
            }
        }

        [PropertyAttribute("Description")]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                SetValue("Description", value);
                _Description = value;
            }
        }

        [PropertyAttribute("LastRenderDuration")]
        public string LastRenderDuration
        {
            get
            {
                return _LastRenderDuration;
            }
            set
            {
                SetValue("LastRenderDuration", value);
                _LastRenderDuration = value;
            }
        }

        [PropertyAttribute("LegacyPath")]
        public string LegacyPath
        {
            get
            {
                return _LegacyPath;
            }
            set
            {
                SetValue("LegacyPath", value);
                _LegacyPath = value;
            }
        }

        [PropertyAttribute("LicenseFeatureName")]
        public string LicenseFeatureName
        {
            get
            {
                return _LicenseFeatureName;
            }
            set
            {
                SetValue("LicenseFeatureName", value);
                _LicenseFeatureName = value;
            }
        }

        [PropertyAttribute("LimitationCategory")]
        public string LimitationCategory
        {
            get
            {
                return _LimitationCategory;
            }
            set
            {
                SetValue("LimitationCategory", value);
                _LimitationCategory = value;
            }
        }

        [PropertyAttribute("ModuleTitle")]
        public string ModuleTitle
        {
            get
            {
                return _ModuleTitle;
            }
            set
            {
                SetValue("ModuleTitle", value);
                _ModuleTitle = value;
            }
        }

        [PropertyAttribute("Name")]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // Setting Name records the change under the key Name only, not under DisplayName,
                // even though both map to one column.
                SetValue("Name", value);
                _Name = value;
            }
        }

        [PropertyAttribute("OrionFeatureName")]
        public string OrionFeatureName
        {
            get
            {
                return _OrionFeatureName;
            }
            set
            {
                SetValue("OrionFeatureName", value);
                _OrionFeatureName = value;
            }
        }

        [PropertyAttribute("Owner")]
        public string Owner
        {
            get
            {
                return _Owner;
            }
            set
            {
                SetValue("Owner", value);
                _Owner = value;
            }
        }

        [PropertyAttribute("RecipientList")]
        public string RecipientList
        {
            get
            {
                return _RecipientList;
            }
            set
            {
                SetValue("RecipientList", value);
                _RecipientList = value;
            }
        }

        /// <summary>
        /// Key = true marks ReportID as the identifying column, and it is the only property so
        /// flagged in this class.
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
                SetValue("ReportID", value);
                _ReportID = value;
            }
        }

        [PropertyAttribute("SubTitle")]
        public string SubTitle
        {
            get
            {
                return _SubTitle;
            }
            set
            {
                SetValue("SubTitle", value);
                _SubTitle = value;
            }
        }

        [PropertyAttribute("Title")]
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetValue("Title", value);
                _Title = value;
            }
        }

        [PropertyAttribute("Type")]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                SetValue("Type", value);
                _Type = value;
            }
        }

        /// <summary>
        /// CustomProperties is an auto-property separate from the _CustomProperties cache;
        /// GetCustomProperties does not set it.
        /// </summary>
        [PropertyAttribute("CustomProperties", NavigationProperty = true)]
        public ReportsCustomProperties CustomProperties { get; set; }

        [PropertyAttribute("AssociatedCustomProperties", NavigationPropertyCollection = true)]
        public List<ReportsCustomProperties> AssociatedCustomProperties
        {
            get
            {
                // ToList copies the cache into a new list on each read; if the cast yields null,
                // so does this property.
                var tempColl = CastCollection<ReportsCustomProperties>(_CustomProperties);
                if (tempColl != null)
                {
                    return tempColl.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Each call issues a fresh query; there is no check for a cache that is already filled.
        /// </summary>
        public List<ReportsCustomProperties> GetCustomProperties(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // A null or empty Uri raises ArgumentNullException before any query is built.
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // Matches ReportsCustomProperties rows whose Report link has this Uri, and ToList runs
            // the query now. The local variable shadows the field, hence this._CustomProperties
            // below.
            var _CustomProperties = ctx.Entity<ReportsCustomProperties>().Where(p => (p.Report.Uri == this.Uri)).ToList();
            this._CustomProperties = CastCollection<object>(_CustomProperties);
            // The caller gets the typed list, while the cache holds the object-typed cast of it.
            return _CustomProperties;
        }
        /// <summary>
        /// OrionFeature, like CustomProperties, is never set by its Get method.
        /// </summary>
        [PropertyAttribute("OrionFeature", NavigationProperty = true)]
        public Features OrionFeature { get; set; }

        [PropertyAttribute("AssociatedOrionFeature", NavigationPropertyCollection = true)]
        public List<Features> AssociatedOrionFeature
        {
            get
            {
                var tempColl = CastCollection<Features>(_OrionFeature);
                if (tempColl != null)
                {
                    return tempColl.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the same checks and order as GetCustomProperties: ctx first, then Uri, then the
        /// query and the cache.
        /// </summary>
        public List<Features> GetOrionFeature(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // The Features side is navigated through its Reports member, not Report. The query
            // runs once via ToList and replaces the earlier cache.
            var _OrionFeature = ctx.Entity<Features>().Where(p => (p.Reports.Uri == this.Uri)).ToList();
            this._OrionFeature = CastCollection<object>(_OrionFeature);
            return _OrionFeature;
        }

        #region Report Definition operations

        /// <summary>
        /// Each report verb comes in two forms: the generic one returns Invoke's result as T, and
        /// the void one calls Invoke&lt;object&gt; and drops the result.
        /// </summary>
        public static T CreateReport<T>(SwisContext db, params object[] parameters)
        {
            // The params array is passed on as given, so argument order and count have to fit what
            // the CreateReport verb expects.
            return SwisEntity.Invoke<T>(db, "Orion.Report", "CreateReport", parameters);
        }
        public static void CreateReport(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Report", "CreateReport", parameters);
        }
        /// <summary>
        /// DuplicateReport follows the same two-form pattern under its own verb name.
        /// </summary>
        public static T DuplicateReport<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Report", "DuplicateReport", parameters);
        }
        public static void DuplicateReport(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Report", "DuplicateReport", parameters);
        }
        /// <summary>
        /// UpdateReport goes through Invoke, not through the Update wrappers below, so propertySet
        /// does not apply to it.
        /// </summary>
        public static T UpdateReport<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Report", "UpdateReport", parameters);
        }
        public static void UpdateReport(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Report", "UpdateReport", parameters);
        }

        #endregion

        #region CRUD operations

        /// <summary>
        /// Create passes Orion.Report, the same name as the EntityAttribute, along with the entity
        /// to store.
        /// </summary>
        public new static Report Create(SwisContext db, Report entityToCreate)
        {
            return SwisEntity.Create<Report>(db, "Orion.Report", entityToCreate);
        }
        public new Report Create(SwisContext db)
        {
            return SwisEntity.Create<Report>(db, "Orion.Report", this);
        }
        public new static Report Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Report>(db, Uri);
        }
        /// <summary>
        /// Reads by this.Uri and returns the record; nothing on this instance is reassigned.
        /// </summary>
        public new Report Read(SwisContext db)
        {
            return SwisEntity.Read<Report>(db, Uri);
        }
        public new static void Update(SwisContext db, Report entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        /// A null propertySet is forwarded unchanged to SwisEntity.Update.
        /// </summary>
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db,this, propertySet);
        }
        public new static void Delete(SwisContext db, Report entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// BulkDelete exists only as a static method, and it sends the whole array in one call.
        /// </summary>
        public new static void BulkDelete(SwisContext db, Report[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        /// <summary>
        /// Deletes by passing this object itself to SwisEntity.Delete.
        /// </summary>
        public new void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion
    }
}

/*
 * Describes one Orion.AlertConfigurations record as a typed object and forwards its create, read,
 * update, delete and verb calls to SwisEntity. The constructor fills the inherited propertyMapping
 * with the view column behind each property name. Every scalar setter hands the new value to the
 * inherited SetValue and then stores it in its own backing field, and each getter returns only
 * that field. Two related sets, alert objects and custom properties, are fetched on demand through
 * a SwisContext query and cached in private object lists that the Associated properties read back.
 * Static methods take the entity as an argument, while the instance overloads pass this.
 */
using System;
using ValteMex.InformationService.Linq;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// The entity name in this attribute is repeated as a literal in every Invoke and Create call
    /// below, so all of them must change together or they will address different entity names.
    /// </summary>
    [EntityAttribute("Orion.AlertConfigurations")]
    public class AlertConfigurations : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        /// <summary>
        /// Runs the base constructor first and then assigns a new dictionary to propertyMapping, so
        /// any mapping the base set is replaced rather than extended.
        /// </summary>
        public AlertConfigurations(): base()
        {
            // Keys are property names and values are qualified columns of
            // dbo.AlertConfigurationsView; DisplayName and Name both map to the same Name column,
            // so a lookup of either key yields dbo.AlertConfigurationsView.Name.
            this.propertyMapping = new Dictionary<string, string>()
            {
                { "AlertID", "dbo.AlertConfigurationsView.AlertID" },
                { "AlertMessage", "dbo.AlertConfigurationsView.AlertMessage" },
                { "AlertRefID", "dbo.AlertConfigurationsView.AlertRefID" },
                { "Canned", "dbo.AlertConfigurationsView.Canned" },
                { "Category", "dbo.AlertConfigurationsView.Category" },
                { "CreatedBy", "dbo.AlertConfigurationsView.CreatedBy" },
                { "Description", "dbo.AlertConfigurationsView.Description" },
                { "DisplayName", "dbo.AlertConfigurationsView.Name" },
                { "Enabled", "dbo.AlertConfigurationsView.Enabled" },
                { "Frequency", "dbo.AlertConfigurationsView.Frequency" },
                { "LastEdit", "dbo.AlertConfigurationsView.LastEdit" },
                { "LicenseFeatureName", "dbo.AlertConfigurationsView.LicenseFeatureName" },
                { "Name", "dbo.AlertConfigurationsView.Name" },
                { "NotificationSettings", "dbo.AlertConfigurationsView.NotificationSettings" },
                { "NotifyEnabled", "dbo.AlertConfigurationsView.NotifyEnabled" },
                { "ObjectType", "dbo.AlertConfigurationsView.ObjectType" },
                { "Reset", "dbo.AlertConfigurationsView.Reset" },
                { "Severity", "dbo.AlertConfigurationsView.Severity" },
                { "Trigger", "dbo.AlertConfigurationsView.Trigger" }
            };
        }

        /// <summary>
        /// Nullable so that an instance whose ID was never assigned holds null rather than zero.
        /// </summary>
        private int? _AlertID;
        /// <summary>
        /// AlertID is the only member of this class marked Key=true.
        /// </summary>
        [PropertyAttribute("AlertID", Key=true)]
        public int? AlertID
        {
            get
            {
                return _AlertID;
            }
            // SetValue runs before the field is written, and it uses the literal "AlertID", the
            // same string as in the attribute and the propertyMapping key; every scalar property
            // below follows this same order.
            set
            {
                base.SetValue("AlertID", value);
                _AlertID = value;
            }
        }

        /// <summary>
        /// As with every scalar here, the getter reads only the local field and never asks the base
        /// class for a value.
        /// </summary>
        private string _AlertMessage;
        [PropertyAttribute("AlertMessage")]
        public string AlertMessage
        {
            get
            {
                return _AlertMessage;
            }
            set
            {
                base.SetValue("AlertMessage", value);
                _AlertMessage = value;
            }
        }

        private Guid? _AlertRefID;
        [PropertyAttribute("AlertRefID")]
        public Guid? AlertRefID
        {
            get
            {
                return _AlertRefID;
            }
            set
            {
                base.SetValue("AlertRefID", value);
                _AlertRefID = value;
            }
        }

        private bool? _Canned;
        [PropertyAttribute("Canned")]
        public bool? Canned
        {
            get
            {
                return _Canned;
            }
            set
            {
                base.SetValue("Canned", value);
                _Canned = value;
            }
        }

        private string _Category;
        [PropertyAttribute("Category")]
        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                base.SetValue("Category", value);
                _Category = value;
            }
        }

        private string _CreatedBy;
        [PropertyAttribute("CreatedBy")]
        public string CreatedBy
        {
            get
            {
                return _CreatedBy;
            }
            set
            {
                base.SetValue("CreatedBy", value);
                _CreatedBy = value;
            }
        }

        private string _Description;
        [PropertyAttribute("Description")]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                base.SetValue("Description", value);
                _Description = value;
            }
        }

        private bool? _Enabled;
        [PropertyAttribute("Enabled")]
        public bool? Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                base.SetValue("Enabled", value);
                _Enabled = value;
            }
        }

        /// <summary>
        /// Stored as given; this class applies no unit or range check to Frequency.
        /// </summary>
        private long? _Frequency;
        [PropertyAttribute("Frequency")]
        public long? Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                base.SetValue("Frequency", value);
                _Frequency = value;
            }
        }

        /// <summary>
        /// Passed through unchanged, with no time-zone conversion in this class.
        /// </summary>
        private DateTime? _LastEdit;
        [PropertyAttribute("LastEdit")]
        public DateTime? LastEdit
        {
            get
            {
                return _LastEdit;
            }
            set
            {
                base.SetValue("LastEdit", value);
                _LastEdit = value;
            }
        }

        private string _LicenseFeatureName;
        [PropertyAttribute("LicenseFeatureName")]
        public string LicenseFeatureName
        {
            get
            {
                return _LicenseFeatureName;
            }
            set
            {
                base.SetValue("LicenseFeatureName", value);
                _LicenseFeatureName = value;
            }
        }

        private string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                base.SetValue("Name", value);
                _Name = value;
            }
        }

        private string _NotificationSettings;
        [PropertyAttribute("NotificationSettings")]
        public string NotificationSettings
        {
            get
            {
                return _NotificationSettings;
            }
            set
            {
                base.SetValue("NotificationSettings", value);
                _NotificationSettings = value;
            }
        }

        private bool? _NotifyEnabled;
        [PropertyAttribute("NotifyEnabled")]
        public bool? NotifyEnabled
        {
            get
            {
                return _NotifyEnabled;
            }
            set
            {
                base.SetValue("NotifyEnabled", value);
                _NotifyEnabled = value;
            }
        }

        private string _ObjectType;
        [PropertyAttribute("ObjectType")]
        public string ObjectType
        {
            get
            {
                return _ObjectType;
            }
            set
            {
                base.SetValue("ObjectType", value);
                _ObjectType = value;
            }
        }

        private string _Reset;
        [PropertyAttribute("Reset")]
        public string Reset
        {
            get
            {
                return _Reset;
            }
            set
            {
                base.SetValue("Reset", value);
                _Reset = value;
            }
        }

        private int? _Severity;
        [PropertyAttribute("Severity")]
        public int? Severity
        {
            get
            {
                return _Severity;
            }
            set
            {
                base.SetValue("Severity", value);
                _Severity = value;
            }
        }

        private string _Trigger;
        [PropertyAttribute("Trigger")]
        public string Trigger
        {
            get
            {
                return _Trigger;
            }
            set
            {
                base.SetValue("Trigger", value);
                _Trigger = value;
            }
        }

        /// <summary>
        /// A plain auto-property, so unlike the scalars it bypasses SetValue, and propertyMapping
        /// has no entry for AlertObject.
        /// </summary>
        [PropertyAttribute("AlertObject", NavigationProperty=true)]
        public AlertObjects AlertObject { get; set; }

        /// <summary>
        /// Assigned only by GetAlertObject and null until that method runs; it is kept as a
        /// List&lt;object&gt; and converted back to the typed list on every read.
        /// </summary>
        private List<object> _AlertObject;
        [PropertyAttribute("AssociatedAlertObject", NavigationPropertyCollection=true)]
        public List<AlertObjects> AssociatedAlertObject
        {
            // Each get converts the cache with CastCollection and copies it through ToList, so the
            // caller gets a fresh list every time and adding to it leaves the cache unchanged;
            // when CastCollection yields null the property returns null, not an empty list.
            get
            {
                var temp = base.CastCollection<AlertObjects>(_AlertObject);
                if (temp != null)
                {
                    return temp.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Queries ctx for every AlertObjects whose AlertConfigurations navigation has this Uri,
        /// caches the result and returns it; each call queries again and overwrites the cache.
        /// </summary>
        public List<AlertObjects> GetAlertObject(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // An empty Uri is rejected the same way as null, and both are reported as an
            // ArgumentNullException naming Uri, because the query below filters on it.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // ToList runs the query at once, so the returned list and the cache are a snapshot
            // that does not follow later server changes until this method is called again.
            var temp = ctx.Entity<AlertObjects>().Where(p => p.AlertConfigurations.Uri == this.Uri).ToList();
            // The typed list is stored as objects, while temp itself is returned, so the caller
            // receives the list that was queried rather than a copy rebuilt from the cache.
            _AlertObject = base.CastCollection<object>(temp);
            return temp;
        }

        /// <summary>
        /// Another auto-property navigation, set directly with no SetValue call;
        /// GetCustomProperties does not assign it.
        /// </summary>
        [PropertyAttribute("CustomProperties", NavigationProperty=true)]
        public AlertConfigurationsCustomProperties CustomProperties { get; set; }

        /// <summary>
        /// Filled only by GetCustomProperties and read back through AssociatedCustomProperties in
        /// the same way as _AlertObject.
        /// </summary>
        private List<object> _CustomProperties;
        [PropertyAttribute("AssociatedCustomProperties", NavigationPropertyCollection=true)]
        public List<AlertConfigurationsCustomProperties> AssociatedCustomProperties
        {
            get
            {
                var temp = base.CastCollection<AlertConfigurationsCustomProperties>(_CustomProperties);
                if (temp != null)
                {
                    return temp.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Works like GetAlertObject but filters AlertConfigurationsCustomProperties on its Alert
        /// navigation, the inverse of that class's GetAlert, which filters AlertConfigurations on
        /// CustomProperties.
        /// </summary>
        public List<AlertConfigurationsCustomProperties> GetCustomProperties(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            var temp = ctx.Entity<AlertConfigurationsCustomProperties>().Where(p => p.Alert.Uri == this.Uri).ToList();
            _CustomProperties = base.CastCollection<object>(temp);
            return temp;
        }

        /// <summary>
        /// Sends the Export verb to Orion.AlertConfigurations and returns its result as T; for
        /// example Export&lt;string&gt;(db, a, b) becomes Invoke&lt;string&gt;(db,
        /// "Orion.AlertConfigurations", "Export", [a, b]), with the arguments passed positionally
        /// in the order given.
        /// </summary>
        public static T Export<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurations", "Export", parameters);
        }

        /// <summary>
        /// Runs the same verb through Invoke&lt;object&gt; and discards the result.
        /// </summary>
        public static void Export(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurations", "Export", parameters);
        }

        /// <summary>
        /// Same forwarding as Export, with the verb string Import.
        /// </summary>
        public static T Import<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurations", "Import", parameters);
        }

        public static void Import(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurations", "Import", parameters);
        }

        /// <summary>
        /// The MigrateAdvancedAlert, MigrateAdvancedAlertFromXML and MigrateAllAdvancedAlerts pairs
        /// follow the same pattern, and the verb name is a plain string, so the compiler cannot
        /// check its spelling.
        /// </summary>
        public static T MigrateAdvancedAlert<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurations", "MigrateAdvancedAlert", parameters);
        }

        public static void MigrateAdvancedAlert(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurations", "MigrateAdvancedAlert", parameters);
        }

        public static T MigrateAdvancedAlertFromXML<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurations", "MigrateAdvancedAlertFromXML", parameters);
        }

        public static void MigrateAdvancedAlertFromXML(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurations", "MigrateAdvancedAlertFromXML", parameters);
        }

        public static T MigrateAllAdvancedAlerts<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.AlertConfigurations", "MigrateAllAdvancedAlerts", parameters);
        }

        public static void MigrateAllAdvancedAlerts(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.AlertConfigurations", "MigrateAllAdvancedAlerts", parameters);
        }

        /// <summary>
        /// The static form sends the given entity and the instance form below sends this; both name
        /// the entity type explicitly and return what SwisEntity.Create returns.
        /// </summary>
        public static AlertConfigurations Create(SwisContext db, AlertConfigurations entityToCreate)
        {
            return SwisEntity.Create<AlertConfigurations>(db, "Orion.AlertConfigurations", entityToCreate);
        }

        public AlertConfigurations Create(SwisContext db)
        {
            return SwisEntity.Create<AlertConfigurations>(db, "Orion.AlertConfigurations", this);
        }

        /// <summary>
        /// Reads by Uri alone; the type argument fixes the returned type as AlertConfigurations.
        /// </summary>
        public static AlertConfigurations Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<AlertConfigurations>(db, Uri);
        }

        /// <summary>
        /// Passes only this.Uri, not this, so the call cannot fill the current object; callers must
        /// use the returned instance.
        /// </summary>
        public AlertConfigurations Read(SwisContext db)
        {
            return SwisEntity.Read<AlertConfigurations>(db, this.Uri);
        }

        /// <summary>
        /// propertySet defaults to null and is forwarded unchanged; which properties are written is
        /// decided inside SwisEntity.Update.
        /// </summary>
        public static void Update(SwisContext db, AlertConfigurations entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, AlertConfigurations entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete); 
        }

        /// <summary>
        /// Forwards the whole array in a single call, unlike Delete, which handles one entity.
        /// </summary>
        public static void BulkDelete(SwisContext db, AlertConfigurations[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete); 
        }

        /// <summary>
        /// Deletes the entity that this instance represents; the local object and its fields are
        /// left as they are.
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this); 
        }
    }
}

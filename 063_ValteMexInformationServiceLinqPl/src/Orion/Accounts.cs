/*
 * Maps one account record of a remote query service onto a typed object and wraps the service
 * calls that read, change and act on such records. Each scalar property keeps its value in a
 * private field and first hands every assignment to the inherited SetValue. The constructor fills
 * the inherited propertyMapping table, which pairs each property name with a column path. Related
 * records load on demand: a Get method runs a filtered query through a SwisContext and caches the
 * rows as objects, and the matching Associated property reads that cache back, so the Get call
 * must come first. The verb methods and the Create, Read, Update and Delete wrappers forward to
 * SwisEntity, passing the fixed entity name string where the call takes one. The alias on this
 * line lets the short name AuditingEvents stand for the type in the other namespace; in type
 * positions such as generic arguments that name means the type, even though the class also has a
 * property called AuditingEvents.
 */
using AuditingEvents = ValteMex.InformationService.Linq.Plugins.OLM.Orion.AuditingEvents;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion {
    /// <summary>
    /// The same entity name string is also written out in each static verb call and in both Create
    /// calls below.
    /// </summary>
    [EntityAttribute("Orion.Accounts")]
    public class Accounts : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity {
        /// <summary>
        /// Backing fields for the scalar properties below. Each one is written only by its own
        /// setter, after SetValue has run, and each starts as null until that setter is called.
        /// Every field is a string or a Nullable type, so any column can be absent.
        /// </summary>
        private string _AccountID;
        private string _AccountSID;
        private Nullable<int> _AccountType;
        private string _AlertCategory;
        private string _AlertSound;
        private string _AllowAdmin;
        private string _AllowAlertManagement;
        private string _AllowCustomize;
        private string _AllowDisableAction;
        private string _AllowDisableAlert;
        private string _AllowDisableAllActions;
        private string _AllowManageDashboards;
        private string _AllowMapManagement;
        private string _AllowNodeManagement;
        private string _AllowOrionMapsManagement;
        private string _AllowReportManagement;
        private string _AllowUnmanage;
        private string _AllowUploadImagesToOrionMaps;
        private string _AllowViewCopCheck;
        /// <summary>
        /// Int16 bounds the count to -32768..32767. The setter passes the value on as it is given
        /// and does no range check.
        /// </summary>
        private Nullable<Int16> _BadPwdCount;
        /// <summary>
        /// Held as a single nullable char, unlike the Allow permission fields, which are strings.
        /// The constructor maps it to a column whose name differs from the property name.
        /// </summary>
        private Nullable<char> _CanClearEvents;
        private string _DefaultNetObjectID;
        private string _DisableSessionTimeout;
        /// <summary>
        /// A nullable char, like CanClearEvents. Its mapped column is AccountEnabled, not Enabled.
        /// </summary>
        private Nullable<char> _Enabled;
        private Nullable<global::System.DateTime> _Expires;
        private string _GroupInfo;
        private Nullable<Int16> _GroupPriority;
        private Nullable<int> _HomePageDashboardID;
        private Nullable<int> _HomePageViewID;
        private Nullable<global::System.DateTime> _LastLogin;
        /// <summary>
        /// The three limitation ids are separate nullable ints, each mapped to its own column of
        /// the same name.
        /// </summary>
        private Nullable<int> _LimitationID1;
        private Nullable<int> _LimitationID2;
        private Nullable<int> _LimitationID3;
        private Nullable<global::System.DateTime> _LockoutTime;
        private string _MenuName;
        private Nullable<global::System.DateTime> _PasswordExpirationDate;
        private string _ReportFolder;
        private Nullable<int> _SummaryDashboardID;
        private Nullable<int> _SummaryViewID;
        
    /// <summary>
    /// The body runs after the base constructor, so the table assigned here replaces whatever
    /// propertyMapping held before, on every new instance.
    /// </summary>
    public Accounts()
    {
        // Keys are the property names and values are dotted column paths. Most pair a property
        // with the column of the same name, for example AccountID with dbo.Accounts.AccountID. Two
        // differ: CanClearEvents maps to dbo.Accounts.AllowEventClear and Enabled to
        // dbo.Accounts.AccountEnabled. Each key is the same string used in that property's
        // PropertyAttribute and SetValue call, so renaming a property means updating all three.
        // There is no entry for the navigation or Associated properties.
        propertyMapping = new Dictionary<string, string> {
              {"AccountID", "dbo.Accounts.AccountID"}
            , {"AccountSID", "dbo.Accounts.AccountSID"}
            , {"AccountType", "dbo.Accounts.AccountType"}
            , {"AlertCategory", "dbo.Accounts.AlertCategory"}
            , {"AlertSound", "dbo.Accounts.AlertSound"}
            , {"AllowAdmin", "dbo.Accounts.AllowAdmin"}
            , {"AllowAlertManagement", "dbo.Accounts.AllowAlertManagement"}
            , {"AllowCustomize", "dbo.Accounts.AllowCustomize"}
            , {"AllowDisableAction", "dbo.Accounts.AllowDisableAction"}
            , {"AllowDisableAlert", "dbo.Accounts.AllowDisableAlert"}
            , {"AllowDisableAllActions", "dbo.Accounts.AllowDisableAllActions"}
            , {"AllowManageDashboards", "dbo.Accounts.AllowManageDashboards"}
            , {"AllowMapManagement", "dbo.Accounts.AllowMapManagement"}
            , {"AllowNodeManagement", "dbo.Accounts.AllowNodeManagement"}
            , {"AllowOrionMapsManagement", "dbo.Accounts.AllowOrionMapsManagement"}
            , {"AllowReportManagement", "dbo.Accounts.AllowReportManagement"}
            , {"AllowUnmanage", "dbo.Accounts.AllowUnmanage"}
            , {"AllowUploadImagesToOrionMaps", "dbo.Accounts.AllowUploadImagesToOrionMaps"}
            , {"AllowViewCopCheck", "dbo.Accounts.AllowViewCopCheck"}
            , {"BadPwdCount", "dbo.Accounts.BadPwdCount"}
            , {"CanClearEvents", "dbo.Accounts.AllowEventClear"}
            , {"DefaultNetObjectID", "dbo.Accounts.DefaultNetObjectID"}
            , {"DisableSessionTimeout", "dbo.Accounts.DisableSessionTimeout"}
            , {"Enabled", "dbo.Accounts.AccountEnabled"}
            , {"Expires", "dbo.Accounts.Expires"}
            , {"GroupInfo", "dbo.Accounts.GroupInfo"}
            , {"GroupPriority", "dbo.Accounts.GroupPriority"}
            , {"HomePageDashboardID", "dbo.Accounts.HomePageDashboardID"}
            , {"HomePageViewID", "dbo.Accounts.HomePageViewID"}
            , {"LastLogin", "dbo.Accounts.LastLogin"}
            , {"LimitationID1", "dbo.Accounts.LimitationID1"}
            , {"LimitationID2", "dbo.Accounts.LimitationID2"}
            , {"LimitationID3", "dbo.Accounts.LimitationID3"}
            , {"LockoutTime", "dbo.Accounts.LockoutTime"}
            , {"MenuName", "dbo.Accounts.MenuName"}
            , {"PasswordExpirationDate", "dbo.Accounts.PasswordExpirationDate"}
            , {"ReportFolder", "dbo.Accounts.ReportFolder"}
            , {"SummaryDashboardID", "dbo.Accounts.SummaryDashboardID"}
            , {"SummaryViewID", "dbo.Accounts.SummaryViewID"}
        };
    }

    /// <summary>
    /// Key=true appears only on AccountID in this class, so this text value is the one property
    /// flagged as the record key.
    /// </summary>
    [PropertyAttribute("AccountID", Key=true)]
        public string AccountID
        {
            get
            {
            return _AccountID;
            }
            set
            {
                // SetValue receives the property name and the new value before the field changes.
                // If SetValue throws, the assignment below never runs and the field keeps its old
                // value. Null is passed through like any other value.
                this.SetValue("AccountID", value);
                _AccountID = value;
            }
        }
        [PropertyAttribute("AccountSID")]
        public string AccountSID
        {
            get
            {
            return _AccountSID;
            }
            set
            {
                // Same two-step pattern as AccountID: report to SetValue, then store. Keeping this
                // order means the base class sees the value before the getter can return it.
                this.SetValue("AccountSID", value);
                _AccountSID = value;
            }
        }
        [PropertyAttribute("AccountType")]
        public Nullable<int> AccountType
        {
            get
            {
            return _AccountType;
            }
            set
            {
                // A null value is forwarded to SetValue and stored as null, with no conversion to
                // a default number.
                this.SetValue("AccountType", value);
                _AccountType = value;
            }
        }
        [PropertyAttribute("AlertCategory")]
        public string AlertCategory
        {
            get
            {
            return _AlertCategory;
            }
            set
            {
                this.SetValue("AlertCategory", value);
                _AlertCategory = value;
            }
        }
        [PropertyAttribute("AlertSound")]
        public string AlertSound
        {
            get
            {
            return _AlertSound;
            }
            set
            {
                this.SetValue("AlertSound", value);
                _AlertSound = value;
            }
        }
        [PropertyAttribute("AllowAdmin")]
        public string AllowAdmin
        {
            get
            {
            return _AllowAdmin;
            }
            set
            {
                this.SetValue("AllowAdmin", value);
                _AllowAdmin = value;
            }
        }
        [PropertyAttribute("AllowAlertManagement")]
        public string AllowAlertManagement
        {
            get
            {
            return _AllowAlertManagement;
            }
            set
            {
                this.SetValue("AllowAlertManagement", value);
                _AllowAlertManagement = value;
            }
        }
        [PropertyAttribute("AllowCustomize")]
        public string AllowCustomize
        {
            get
            {
            return _AllowCustomize;
            }
            set
            {
                this.SetValue("AllowCustomize", value);
                _AllowCustomize = value;
            }
        }
        [PropertyAttribute("AllowDisableAction")]
        public string AllowDisableAction
        {
            get
            {
            return _AllowDisableAction;
            }
            set
            {
                this.SetValue("AllowDisableAction", value);
                _AllowDisableAction = value;
            }
        }
        [PropertyAttribute("AllowDisableAlert")]
        public string AllowDisableAlert
        {
            get
            {
            return _AllowDisableAlert;
            }
            set
            {
                this.SetValue("AllowDisableAlert", value);
                _AllowDisableAlert = value;
            }
        }
        [PropertyAttribute("AllowDisableAllActions")]
        public string AllowDisableAllActions
        {
            get
            {
            return _AllowDisableAllActions;
            }
            set
            {
                this.SetValue("AllowDisableAllActions", value);
                _AllowDisableAllActions = value;
            }
        }
        [PropertyAttribute("AllowManageDashboards")]
        public string AllowManageDashboards
        {
            get
            {
            return _AllowManageDashboards;
            }
            set
            {
                this.SetValue("AllowManageDashboards", value);
                _AllowManageDashboards = value;
            }
        }
        [PropertyAttribute("AllowMapManagement")]
        public string AllowMapManagement
        {
            get
            {
            return _AllowMapManagement;
            }
            set
            {
                this.SetValue("AllowMapManagement", value);
                _AllowMapManagement = value;
            }
        }
        [PropertyAttribute("AllowNodeManagement")]
        public string AllowNodeManagement
        {
            get
            {
            return _AllowNodeManagement;
            }
            set
            {
                this.SetValue("AllowNodeManagement", value);
                _AllowNodeManagement = value;
            }
        }
        [PropertyAttribute("AllowOrionMapsManagement")]
        public string AllowOrionMapsManagement
        {
            get
            {
            return _AllowOrionMapsManagement;
            }
            set
            {
                this.SetValue("AllowOrionMapsManagement", value);
                _AllowOrionMapsManagement = value;
            }
        }
        [PropertyAttribute("AllowReportManagement")]
        public string AllowReportManagement
        {
            get
            {
            return _AllowReportManagement;
            }
            set
            {
                this.SetValue("AllowReportManagement", value);
                _AllowReportManagement = value;
            }
        }
        [PropertyAttribute("AllowUnmanage")]
        public string AllowUnmanage
        {
            get
            {
            return _AllowUnmanage;
            }
            set
            {
                this.SetValue("AllowUnmanage", value);
                _AllowUnmanage = value;
            }
        }
        [PropertyAttribute("AllowUploadImagesToOrionMaps")]
        public string AllowUploadImagesToOrionMaps
        {
            get
            {
            return _AllowUploadImagesToOrionMaps;
            }
            set
            {
                this.SetValue("AllowUploadImagesToOrionMaps", value);
                _AllowUploadImagesToOrionMaps = value;
            }
        }
        [PropertyAttribute("AllowViewCopCheck")]
        public string AllowViewCopCheck
        {
            get
            {
            return _AllowViewCopCheck;
            }
            set
            {
                this.SetValue("AllowViewCopCheck", value);
                _AllowViewCopCheck = value;
            }
        }
        [PropertyAttribute("BadPwdCount")]
        public Nullable<Int16> BadPwdCount
        {
            get
            {
            return _BadPwdCount;
            }
            set
            {
                // The Int16 value, null included, goes to SetValue unchanged. Arithmetic on the
                // count happens nowhere in this class.
                this.SetValue("BadPwdCount", value);
                _BadPwdCount = value;
            }
        }
        [PropertyAttribute("CanClearEvents")]
        public Nullable<char> CanClearEvents
        {
            get
            {
            return _CanClearEvents;
            }
            set
            {
                // The name handed to SetValue is the property name CanClearEvents, not the mapped
                // column name AllowEventClear. Turning one into the other is left to whatever
                // reads propertyMapping.
                this.SetValue("CanClearEvents", value);
                _CanClearEvents = value;
            }
        }
        [PropertyAttribute("DefaultNetObjectID")]
        public string DefaultNetObjectID
        {
            get
            {
            return _DefaultNetObjectID;
            }
            set
            {
                this.SetValue("DefaultNetObjectID", value);
                _DefaultNetObjectID = value;
            }
        }
        [PropertyAttribute("DisableSessionTimeout")]
        public string DisableSessionTimeout
        {
            get
            {
            return _DisableSessionTimeout;
            }
            set
            {
                this.SetValue("DisableSessionTimeout", value);
                _DisableSessionTimeout = value;
            }
        }
        [PropertyAttribute("Enabled")]
        public Nullable<char> Enabled
        {
            get
            {
            return _Enabled;
            }
            set
            {
                // As with CanClearEvents, SetValue gets the property name Enabled, while the
                // mapping points at AccountEnabled.
                this.SetValue("Enabled", value);
                _Enabled = value;
            }
        }
        [PropertyAttribute("Expires")]
        public Nullable<global::System.DateTime> Expires
        {
            get
            {
            return _Expires;
            }
            set
            {
                // The DateTime is stored exactly as given. Its Kind and time zone are not
                // converted here, so callers control which clock the value is in.
                this.SetValue("Expires", value);
                _Expires = value;
            }
        }
        [PropertyAttribute("GroupInfo")]
        public string GroupInfo
        {
            get
            {
            return _GroupInfo;
            }
            set
            {
                this.SetValue("GroupInfo", value);
                _GroupInfo = value;
            }
        }
        [PropertyAttribute("GroupPriority")]
        public Nullable<Int16> GroupPriority
        {
            get
            {
            return _GroupPriority;
            }
            set
            {
                this.SetValue("GroupPriority", value);
                _GroupPriority = value;
            }
        }
        [PropertyAttribute("HomePageDashboardID")]
        public Nullable<int> HomePageDashboardID
        {
            get
            {
            return _HomePageDashboardID;
            }
            set
            {
                // HomePageDashboardID and HomePageViewID are independent nullable ints. Setting
                // one does not touch the other.
                this.SetValue("HomePageDashboardID", value);
                _HomePageDashboardID = value;
            }
        }
        [PropertyAttribute("HomePageViewID")]
        public Nullable<int> HomePageViewID
        {
            get
            {
            return _HomePageViewID;
            }
            set
            {
                this.SetValue("HomePageViewID", value);
                _HomePageViewID = value;
            }
        }
        [PropertyAttribute("LastLogin")]
        public Nullable<global::System.DateTime> LastLogin
        {
            get
            {
            return _LastLogin;
            }
            set
            {
                // Like the other date properties, the value goes in unchanged, and null clears it.
                this.SetValue("LastLogin", value);
                _LastLogin = value;
            }
        }
        [PropertyAttribute("LimitationID1")]
        public Nullable<int> LimitationID1
        {
            get
            {
            return _LimitationID1;
            }
            set
            {
                // Each limitation setter reports under its own numbered name, matching its own
                // mapping entry.
                this.SetValue("LimitationID1", value);
                _LimitationID1 = value;
            }
        }
        [PropertyAttribute("LimitationID2")]
        public Nullable<int> LimitationID2
        {
            get
            {
            return _LimitationID2;
            }
            set
            {
                this.SetValue("LimitationID2", value);
                _LimitationID2 = value;
            }
        }
        [PropertyAttribute("LimitationID3")]
        public Nullable<int> LimitationID3
        {
            get
            {
            return _LimitationID3;
            }
            set
            {
                this.SetValue("LimitationID3", value);
                _LimitationID3 = value;
            }
        }
        [PropertyAttribute("LockoutTime")]
        public Nullable<global::System.DateTime> LockoutTime
        {
            get
            {
            return _LockoutTime;
            }
            set
            {
                this.SetValue("LockoutTime", value);
                _LockoutTime = value;
            }
        }
        [PropertyAttribute("MenuName")]
        public string MenuName
        {
            get
            {
            return _MenuName;
            }
            set
            {
                this.SetValue("MenuName", value);
                _MenuName = value;
            }
        }
        [PropertyAttribute("PasswordExpirationDate")]
        public Nullable<global::System.DateTime> PasswordExpirationDate
        {
            get
            {
            return _PasswordExpirationDate;
            }
            set
            {
                // Stored unchanged. No comparison with the current time happens in this class.
                this.SetValue("PasswordExpirationDate", value);
                _PasswordExpirationDate = value;
            }
        }
        [PropertyAttribute("ReportFolder")]
        public string ReportFolder
        {
            get
            {
            return _ReportFolder;
            }
            set
            {
                this.SetValue("ReportFolder", value);
                _ReportFolder = value;
            }
        }
        [PropertyAttribute("SummaryDashboardID")]
        public Nullable<int> SummaryDashboardID
        {
            get
            {
            return _SummaryDashboardID;
            }
            set
            {
                this.SetValue("SummaryDashboardID", value);
                _SummaryDashboardID = value;
            }
        }
        [PropertyAttribute("SummaryViewID")]
        public Nullable<int> SummaryViewID
        {
            get
            {
            return _SummaryViewID;
            }
            set
            {
                // This is the last scalar setter. Everything after it is navigation caching and
                // forwarding to SwisEntity.
                this.SetValue("SummaryViewID", value);
                _SummaryViewID = value;
            }
        }
    /// <summary>
    /// Filled only by GetAuditingEvents. It is null until that method has run, and each later call
    /// replaces the list instead of adding to it.
    /// </summary>
    private List<object> _AuditingEvents;
    /// <summary>
    /// A single-valued auto-property with its own storage. Neither GetAuditingEvents nor
    /// AssociatedAuditingEvents reads or writes it.
    /// </summary>
    [PropertyAttribute("AuditingEvents", NavigationProperty = true)]
    public AuditingEvents AuditingEvents {get;set;}

    /// <summary>
    /// Read-only view over the cache.
    /// </summary>
    [PropertyAttribute("AssociatedAuditingEvents", NavigationPropertyCollection = true)]
    public List<AuditingEvents> AssociatedAuditingEvents
    {
        get
        {
            // CastCollection turns the cached objects back into AuditingEvents. When it yields
            // null, the getter returns null.
            var associated = this.CastCollection<AuditingEvents>(_AuditingEvents);
            // ToList builds a new list on each read, so adding to or removing from the result
            // leaves the cache as it was.
            return associated == null ? null : associated.ToList();
        }
    }

    /// <summary>
    /// Needs a non-null context and a non-empty Uri on this instance. Because IsNullOrEmpty is
    /// used, an empty Uri throws ArgumentNullException named Uri just as null does.
    /// </summary>
    public List<AuditingEvents> GetAuditingEvents(SwisContext ctx)
    {
        if (ctx == null)
        {
            throw new ArgumentNullException("ctx");
        }
        if (String.IsNullOrEmpty(this.Uri))
        {
            throw new ArgumentNullException("Uri");
        }
        // Uri in the lambda is this instance's property, captured by the closure. For an account
        // whose Uri is U, only rows whose Account.Uri equals U come back. ToList runs the query
        // now, and no matches gives an empty list rather than null.
        List<AuditingEvents> associated = ctx.Entity<AuditingEvents>().Where(p => p.Account.Uri == Uri).ToList();
        // The same row objects the caller receives are cached as objects. AssociatedAuditingEvents
        // then reflects exactly this latest result until the next call.
        _AuditingEvents = this.CastCollection<object>(associated);
        return associated;
    }


    /// <summary>
    /// Cache for GetFavoriteResources. It follows the same null-until-fetched, replace-on-each-call
    /// rule as _AuditingEvents.
    /// </summary>
    private List<object> _FavoriteResources;
    /// <summary>
    /// Auto-property with its own storage, unrelated to _FavoriteResources.
    /// </summary>
    [PropertyAttribute("FavoriteResources", NavigationProperty = true)]
    public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource FavoriteResources {get;set;}

    [PropertyAttribute("AssociatedFavoriteResources", NavigationPropertyCollection = true)]
    public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource> AssociatedFavoriteResources
    {
        get
        {
            // The cache is re-cast to FavoriteResource on each read, and a fresh list is returned
            // when the cast is not null.
            var associated = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource>(_FavoriteResources);
            return associated == null ? null : associated.ToList();
        }
    }

    /// <summary>
    /// Same guards and caching as GetAuditingEvents, but for favorite resources.
    /// </summary>
    public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource> GetFavoriteResources(SwisContext ctx)
    {
        if (ctx == null)
        {
            throw new ArgumentNullException("ctx");
        }
        if (String.IsNullOrEmpty(this.Uri))
        {
            throw new ArgumentNullException("Uri");
        }
        // This filter follows the related entity's Accounts link, plural, not Account as the other
        // three queries do. The link name must match the property on FavoriteResource.
        List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource> associated = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource>().Where(p => p.Accounts.Uri == Uri).ToList();
        // Overwrites any earlier cache with this result.
        _FavoriteResources = this.CastCollection<object>(associated);
        return associated;
    }


    /// <summary>
    /// Cache filled by GetWebResourceSettings. It is null before the first call.
    /// </summary>
    private List<object> _WebResourceSettings;
    /// <summary>
    /// Separate auto-property. GetWebResourceSettings does not assign it.
    /// </summary>
    [PropertyAttribute("WebResourceSettings", NavigationProperty = true)]
    public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting WebResourceSettings {get;set;}

    [PropertyAttribute("AssociatedWebResourceSettings", NavigationPropertyCollection = true)]
    public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting> AssociatedWebResourceSettings
    {
        get
        {
            // Re-cast on every read, returning a new list or null.
            var associated = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting>(_WebResourceSettings);
            return associated == null ? null : associated.ToList();
        }
    }

    /// <summary>
    /// Throws for a null context or an empty Uri before any query is built.
    /// </summary>
    public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting> GetWebResourceSettings(SwisContext ctx)
    {
        if (ctx == null)
        {
            throw new ArgumentNullException("ctx");
        }
        if (String.IsNullOrEmpty(this.Uri))
        {
            throw new ArgumentNullException("Uri");
        }
        // Matches rows whose Account.Uri equals this instance's Uri and runs the query immediately
        // with ToList.
        List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting> associated = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting>().Where(p => p.Account.Uri == Uri).ToList();
        // The cache now holds this result, so AssociatedWebResourceSettings returns these rows.
        _WebResourceSettings = this.CastCollection<object>(associated);
        return associated;
    }


    /// <summary>
    /// Cache filled by GetWebViews. It is null until that method runs.
    /// </summary>
    private List<object> _WebViews;
    /// <summary>
    /// Auto-property independent of _WebViews.
    /// </summary>
    [PropertyAttribute("WebViews", NavigationProperty = true)]
    public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View WebViews {get;set;}

    [PropertyAttribute("AssociatedWebViews", NavigationPropertyCollection = true)]
    public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View> AssociatedWebViews
    {
        get
        {
            // Re-cast from the object cache on each read.
            var associated = this.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View>(_WebViews);
            return associated == null ? null : associated.ToList();
        }
    }

    /// <summary>
    /// Same guards as the other Get methods: the context first, then this instance's Uri.
    /// </summary>
    public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View> GetWebViews(SwisContext ctx)
    {
        if (ctx == null)
        {
            throw new ArgumentNullException("ctx");
        }
        if (String.IsNullOrEmpty(this.Uri))
        {
            throw new ArgumentNullException("Uri");
        }
        // Selects views whose Account.Uri equals this Uri, with ToList forcing execution here.
        List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View> associated = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View>().Where(p => p.Account.Uri == Uri).ToList();
        // Replaces the cache, which AssociatedWebViews reads.
        _WebViews = this.CastCollection<object>(associated);
        return associated;
    }

    /// <summary>
    /// Each verb comes as a pair. The generic form returns the call's result as T. The void form
    /// makes the same call with T as object and discards the result. The params array is forwarded
    /// positionally in the caller's order, and no count or type check happens here.
    /// </summary>
    public static T ChangePassword<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "ChangePassword", parameters);
    }

    /// <summary>
    /// Same call as the generic ChangePassword, with the result dropped.
    /// </summary>
    public static void ChangePassword(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "ChangePassword", parameters);
    }

    /// <summary>
    /// The account verbs from here down share one pattern and differ only in the verb name string
    /// forwarded to SwisEntity.Invoke.
    /// </summary>
    public static T CreateAccount<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "CreateAccount", parameters);
    }

    public static void CreateAccount(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "CreateAccount", parameters);
    }

    public static T CreateOneTimeLoginToken<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "CreateOneTimeLoginToken", parameters);
    }

    public static void CreateOneTimeLoginToken(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "CreateOneTimeLoginToken", parameters);
    }

    public static T CreateOrionAccount<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "CreateOrionAccount", parameters);
    }

    public static void CreateOrionAccount(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "CreateOrionAccount", parameters);
    }

    /// <summary>
    /// Same forwarding. Only the verb string changes.
    /// </summary>
    public static T CreateSamlAccount<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "CreateSamlAccount", parameters);
    }

    public static void CreateSamlAccount(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "CreateSamlAccount", parameters);
    }

    public static T CreateVirtualAccount<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "CreateVirtualAccount", parameters);
    }

    public static void CreateVirtualAccount(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "CreateVirtualAccount", parameters);
    }

    public static T CreateWindowsAccount<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "CreateWindowsAccount", parameters);
    }

    public static void CreateWindowsAccount(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "CreateWindowsAccount", parameters);
    }

    /// <summary>
    /// Forwards DeleteAccount with the caller's arguments. It does not go through the Delete
    /// wrappers further down.
    /// </summary>
    public static T DeleteAccount<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "DeleteAccount", parameters);
    }

    public static void DeleteAccount(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "DeleteAccount", parameters);
    }

    public static T ResetPassword<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "ResetPassword", parameters);
    }

    public static void ResetPassword(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "ResetPassword", parameters);
    }

    /// <summary>
    /// The arguments pass through untouched, so building the right values is entirely the caller's
    /// job.
    /// </summary>
    public static T UpdateAccount<T>(SwisContext db, params object[] parameters)
    {
        return SwisEntity.Invoke<T>(db, "Orion.Accounts", "UpdateAccount", parameters);
    }

    public static void UpdateAccount(SwisContext db, params object[] parameters)
    {
        SwisEntity.Invoke<object>(db, "Orion.Accounts", "UpdateAccount", parameters);
    }

    /// <summary>
    /// Sends the given object under the fixed entity name and returns what SwisEntity.Create
    /// yields.
    /// </summary>
    public static Accounts Create(SwisContext db, Accounts entityToCreate)
    {
        return SwisEntity.Create<Accounts>(db, "Orion.Accounts", entityToCreate);
    }

    /// <summary>
    /// Sends this instance. The result is only returned and is not copied back into this object's
    /// fields, so callers who need, for example, a Uri the call filled in must use the returned
    /// object.
    /// </summary>
    public Accounts Create(SwisContext db)
    {
        return SwisEntity.Create<Accounts>(db, "Orion.Accounts", this);
    }

    /// <summary>
    /// The parameter named Uri hides the inherited Uri property inside this method, so the passed
    /// value is used, not the instance's.
    /// </summary>
    public static Accounts Read(SwisContext db, string Uri)
    {
        return SwisEntity.Read<Accounts>(db, Uri);
    }

    /// <summary>
    /// Uses this instance's own Uri and returns the result of SwisEntity.Read. This instance's
    /// fields stay unchanged.
    /// </summary>
    public Accounts Read(SwisContext db)
    {
        return SwisEntity.Read<Accounts>(db, Uri);
    }

    /// <summary>
    /// propertySet defaults to null and is forwarded unchanged. This class gives it no meaning of
    /// its own.
    /// </summary>
    public static void Update(SwisContext db, Accounts entityToUpdate, string[] propertySet = null)
    {
        SwisEntity.Update(db, entityToUpdate, propertySet);
    }

    /// <summary>
    /// Instance form: forwards this object and the optional propertySet.
    /// </summary>
    public void Update(SwisContext db, string[] propertySet = null)
    {
        SwisEntity.Update(db, this, propertySet);
    }

    /// <summary>
    /// Forwards the given object. Unlike Create, no entity name string is passed.
    /// </summary>
    public static void Delete(SwisContext db, Accounts entityToDelete)
    {
        SwisEntity.Delete(db, entityToDelete);
    }
    
    /// <summary>
    /// The whole array goes to SwisEntity.BulkDelete in a single call, with no per-item loop here.
    /// </summary>
    public static void BulkDelete(SwisContext db, Accounts[] entitiesToDelete)
    {
        SwisEntity.BulkDelete(db, entitiesToDelete);
    }

    /// <summary>
    /// Deletes this instance's record. The fields and caches of this object are left as they were.
    /// </summary>
    public void Delete(SwisContext db)
    {
        SwisEntity.Delete(db, this);
    }
    }
}

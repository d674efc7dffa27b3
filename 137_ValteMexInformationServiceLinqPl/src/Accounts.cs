/*
 * Represents one account record as a queryable entity and wraps the remote operations that can be
 * run against it. The constructor fills a map from each public property name to its qualified
 * column name. Each scalar property keeps a private backing field and passes every new value
 * through SetValue before storing it. Four related collections are loaded on demand by Get*
 * methods, which query a SwisContext by this entity's Uri and cache the result that the matching
 * Associated* property later returns. Static and instance helpers forward create, read, update,
 * delete and named verb calls to SwisEntity, always passing the same entity name string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// The entity name given here is repeated as a literal in every Invoke and Create call below,
    /// so a rename has to change all of those strings together.
    /// </summary>
    [EntityAttribute("Orion.Accounts")]
    public class Accounts : System.Entity, ISwisEntity
    {
        /// <summary>
        /// Only the property-to-column map is set up here; no backing field is given a value, so
        /// every scalar property starts as null until it is set or filled by a read.
        /// </summary>
        public Accounts()
        {
            // Every scalar property declared below has an entry, keyed by its C# name. The column
            // part matches the key except for CanClearEvents, which maps to the AllowEventClear
            // column, and Enabled, which maps to the AccountEnabled column. A property added later
            // without an entry here would have no column name to translate to. The navigation and
            // Associated* properties are deliberately left out of the map.
            propertyMapping = new Dictionary<string, string> {
                { "AccountID", "dbo.Accounts.AccountID" },
                { "AccountSID", "dbo.Accounts.AccountSID" },
                { "AccountType", "dbo.Accounts.AccountType" },
                { "AlertCategory", "dbo.Accounts.AlertCategory" },
                { "AlertSound", "dbo.Accounts.AlertSound" },
                { "AllowAdmin", "dbo.Accounts.AllowAdmin" },
                { "AllowAlertManagement", "dbo.Accounts.AllowAlertManagement" },
                { "AllowCustomize", "dbo.Accounts.AllowCustomize" },
                { "AllowDisableAction", "dbo.Accounts.AllowDisableAction" },
                { "AllowDisableAlert", "dbo.Accounts.AllowDisableAlert" },
                { "AllowDisableAllActions", "dbo.Accounts.AllowDisableAllActions" },
                { "AllowManageDashboards", "dbo.Accounts.AllowManageDashboards" },
                { "AllowMapManagement", "dbo.Accounts.AllowMapManagement" },
                { "AllowNodeManagement", "dbo.Accounts.AllowNodeManagement" },
                { "AllowOrionMapsManagement", "dbo.Accounts.AllowOrionMapsManagement" },
                { "AllowReportManagement", "dbo.Accounts.AllowReportManagement" },
                { "AllowUnmanage", "dbo.Accounts.AllowUnmanage" },
                { "AllowUploadImagesToOrionMaps", "dbo.Accounts.AllowUploadImagesToOrionMaps" },
                { "AllowViewCopCheck", "dbo.Accounts.AllowViewCopCheck" },
                { "BadPwdCount", "dbo.Accounts.BadPwdCount" },
                { "CanClearEvents", "dbo.Accounts.AllowEventClear" },
                { "DefaultNetObjectID", "dbo.Accounts.DefaultNetObjectID" },
                { "DisableSessionTimeout", "dbo.Accounts.DisableSessionTimeout" },
                { "Enabled", "dbo.Accounts.AccountEnabled" },
                { "Expires", "dbo.Accounts.Expires" },
                { "GroupInfo", "dbo.Accounts.GroupInfo" },
                { "GroupPriority", "dbo.Accounts.GroupPriority" },
                { "HomePageDashboardID", "dbo.Accounts.HomePageDashboardID" },
                { "HomePageViewID", "dbo.Accounts.HomePageViewID" },
                { "LastLogin", "dbo.Accounts.LastLogin" },
                { "LimitationID1", "dbo.Accounts.LimitationID1" },
                { "LimitationID2", "dbo.Accounts.LimitationID2" },
                { "LimitationID3", "dbo.Accounts.LimitationID3" },
                { "LockoutTime", "dbo.Accounts.LockoutTime" },
                { "MenuName", "dbo.Accounts.MenuName" },
                { "PasswordExpirationDate", "dbo.Accounts.PasswordExpirationDate" },
                { "ReportFolder", "dbo.Accounts.ReportFolder" },
                { "SummaryDashboardID", "dbo.Accounts.SummaryDashboardID" },
                { "SummaryViewID", "dbo.Accounts.SummaryViewID" }
            };

        }

        /// <summary>
        /// Each scalar property follows the same shape: a private backing field, a getter that
        /// returns it, and a setter that reports the change and then stores the value. Because the
        /// field is assigned only after SetValue returns, an exception thrown by SetValue leaves
        /// the old value in place.
        /// </summary>
        string _AccountID;

        /// <summary>
        /// An dentifier uniquely identifying an account. The name provided by the user upon account creation.
        ///</summary>
        [PropertyAttribute("AccountID", Key = true)]
        public string AccountID
        {
            // Returns the stored value without a lookup, so reading a property never touches the
            // context or the network.
            get
            {
                return _AccountID;
            }

            set
            {
                // The name comes from nameof, so renaming this property also changes the name
                // passed to SetValue. It would then no longer match the "AccountID" key in the
                // constructor map or in the attribute above, unless both are renamed as well.
                SetValue(nameof(AccountID), value);
                _AccountID = value;
            }
        }

        /// <summary>
        /// Like every other scalar here, this is a reference or nullable type, so null can stand
        /// for "not set" and can be left out of Update.
        /// </summary>
        string _AccountSID;

        /// <summary>
        /// SecurityIdentifier for an account. It is a unique alphanumeric string used to identify accounts.
        ///</summary>
        [PropertyAttribute("AccountSID")]
        public string AccountSID
        {
            get
            {
                return _AccountSID;
            }

            set
            {
                SetValue(nameof(AccountSID), value);
                _AccountSID = value;
            }
        }

        /// <summary>
        /// A nullable int, so an absent value stays null rather than becoming zero.
        /// </summary>
        int? _AccountType;

        [PropertyAttribute("AccountType")]
        public int? AccountType
        {
            get
            {
                return _AccountType;
            }

            set
            {
                // The same setter order applies here: SetValue is called first, then the field is
                // stored.
                SetValue(nameof(AccountType), value);
                _AccountType = value;
            }
        }

        string _AlertCategory;

        /// <summary>
        /// Preference of category displayed in the user's event summary and active alerts resources
        ///</summary>
        [PropertyAttribute("AlertCategory")]
        public string AlertCategory
        {
            get
            {
                return _AlertCategory;
            }

            set
            {
                SetValue(nameof(AlertCategory), value);
                _AlertCategory = value;
            }
        }

        string _AlertSound;

        /// <summary>
        /// Preference of sound played when alert is triggered
        ///</summary>
        [PropertyAttribute("AlertSound")]
        public string AlertSound
        {
            get
            {
                return _AlertSound;
            }

            set
            {
                SetValue(nameof(AlertSound), value);
                _AlertSound = value;
            }
        }

        /// <summary>
        /// The Allow* permissions below are typed as string, not bool. A caller compares their text
        /// as returned, and the class applies no parsing or checking of allowed values.
        /// </summary>
        string _AllowAdmin;

        /// <summary>
        /// User's privilege to access administrative features
        ///</summary>
        [PropertyAttribute("AllowAdmin")]
        public string AllowAdmin
        {
            get
            {
                return _AllowAdmin;
            }

            set
            {
                // No check is made on the string passed in; any text, including an empty string,
                // is handed to SetValue and stored unchanged.
                SetValue(nameof(AllowAdmin), value);
                _AllowAdmin = value;
            }
        }

        string _AllowAlertManagement;

        /// <summary>
        /// User's ability to configure alerts
        ///</summary>
        [PropertyAttribute("AllowAlertManagement")]
        public string AllowAlertManagement
        {
            get
            {
                return _AllowAlertManagement;
            }

            set
            {
                SetValue(nameof(AllowAlertManagement), value);
                _AllowAlertManagement = value;
            }
        }

        string _AllowCustomize;

        /// <summary>
        /// User's ability to customize the Orion Web Console
        ///</summary>
        [PropertyAttribute("AllowCustomize")]
        public string AllowCustomize
        {
            get
            {
                return _AllowCustomize;
            }

            set
            {
                SetValue(nameof(AllowCustomize), value);
                _AllowCustomize = value;
            }
        }

        string _AllowDisableAction;

        /// <summary>
        /// This property is no longer in use
        ///</summary>
        [PropertyAttribute("AllowDisableAction")]
        public string AllowDisableAction
        {
            get
            {
                return _AllowDisableAction;
            }

            set
            {
                SetValue(nameof(AllowDisableAction), value);
                _AllowDisableAction = value;
            }
        }

        string _AllowDisableAlert;

        /// <summary>
        /// User's ability to disable and enable alerts
        ///</summary>
        [PropertyAttribute("AllowDisableAlert")]
        public string AllowDisableAlert
        {
            get
            {
                return _AllowDisableAlert;
            }

            set
            {
                SetValue(nameof(AllowDisableAlert), value);
                _AllowDisableAlert = value;
            }
        }

        string _AllowDisableAllActions;

        /// <summary>
        /// This property is no longer in use
        ///</summary>
        [PropertyAttribute("AllowDisableAllActions")]
        public string AllowDisableAllActions
        {
            get
            {
                return _AllowDisableAllActions;
            }

            set
            {
                SetValue(nameof(AllowDisableAllActions), value);
                _AllowDisableAllActions = value;
            }
        }

        string _AllowManageDashboards;

        /// <summary>
        /// User's ability to create and manage dashboards
        ///</summary>
        [PropertyAttribute("AllowManageDashboards")]
        public string AllowManageDashboards
        {
            get
            {
                return _AllowManageDashboards;
            }

            set
            {
                SetValue(nameof(AllowManageDashboards), value);
                _AllowManageDashboards = value;
            }
        }

        string _AllowMapManagement;

        /// <summary>
        /// User's privilege to create and edit maps
        ///</summary>
        [PropertyAttribute("AllowMapManagement")]
        public string AllowMapManagement
        {
            get
            {
                return _AllowMapManagement;
            }

            set
            {
                SetValue(nameof(AllowMapManagement), value);
                _AllowMapManagement = value;
            }
        }

        string _AllowNodeManagement;

        /// <summary>
        /// User's privilege to add, edit, and remove nodes
        ///</summary>
        [PropertyAttribute("AllowNodeManagement")]
        public string AllowNodeManagement
        {
            get
            {
                return _AllowNodeManagement;
            }

            set
            {
                SetValue(nameof(AllowNodeManagement), value);
                _AllowNodeManagement = value;
            }
        }

        string _AllowOrionMapsManagement;

        /// <summary>
        /// User's ability to manage Orion Maps
        ///</summary>
        [PropertyAttribute("AllowOrionMapsManagement")]
        public string AllowOrionMapsManagement
        {
            get
            {
                return _AllowOrionMapsManagement;
            }

            set
            {
                SetValue(nameof(AllowOrionMapsManagement), value);
                _AllowOrionMapsManagement = value;
            }
        }

        string _AllowReportManagement;

        /// <summary>
        /// User's privilege to create and edit reports
        ///</summary>
        [PropertyAttribute("AllowReportManagement")]
        public string AllowReportManagement
        {
            get
            {
                return _AllowReportManagement;
            }

            set
            {
                SetValue(nameof(AllowReportManagement), value);
                _AllowReportManagement = value;
            }
        }

        string _AllowUnmanage;

        /// <summary>
        /// User's privilege to manage and unmanage nodes
        ///</summary>
        [PropertyAttribute("AllowUnmanage")]
        public string AllowUnmanage
        {
            get
            {
                return _AllowUnmanage;
            }

            set
            {
                SetValue(nameof(AllowUnmanage), value);
                _AllowUnmanage = value;
            }
        }

        string _AllowUploadImagesToOrionMaps;

        /// <summary>
        /// User's ability to upload background images to Orion Maps
        ///</summary>
        [PropertyAttribute("AllowUploadImagesToOrionMaps")]
        public string AllowUploadImagesToOrionMaps
        {
            get
            {
                return _AllowUploadImagesToOrionMaps;
            }

            set
            {
                SetValue(nameof(AllowUploadImagesToOrionMaps), value);
                _AllowUploadImagesToOrionMaps = value;
            }
        }

        /// <summary>
        /// Has no summary, but it follows the same string-typed pattern as the other Allow* flags
        /// and has its own entry in the constructor map.
        /// </summary>
        string _AllowViewCopCheck;

        [PropertyAttribute("AllowViewCopCheck")]
        public string AllowViewCopCheck
        {
            get
            {
                return _AllowViewCopCheck;
            }

            set
            {
                SetValue(nameof(AllowViewCopCheck), value);
                _AllowViewCopCheck = value;
            }
        }

        /// <summary>
        /// A nullable short, so the count can range from -32768 to 32767. Null means no value was
        /// set or read, which is not the same as a count of zero.
        /// </summary>
        short? _BadPwdCount;

        /// <summary>
        /// Number of incorrect login attempts for an account. A login attempt with a bad password does not always increment this count. For external/SAML accounts - there's no password, so this is never incremented.
        ///</summary>
        [PropertyAttribute("BadPwdCount")]
        public short? BadPwdCount
        {
            get
            {
                return _BadPwdCount;
            }

            set
            {
                SetValue(nameof(BadPwdCount), value);
                _BadPwdCount = value;
            }
        }

        /// <summary>
        /// Stored as a nullable char, not a string like the Allow* flags. Its constructor map entry
        /// points at the AllowEventClear column, so a query on this property is translated to that
        /// column name.
        /// </summary>
        char? _CanClearEvents;

        /// <summary>
        /// User's privilege to acknowledge and clear events
        ///</summary>
        [PropertyAttribute("CanClearEvents")]
        public char? CanClearEvents
        {
            get
            {
                return _CanClearEvents;
            }

            set
            {
                // SetValue receives the property name "CanClearEvents", not the column name. The
                // translation to the AllowEventClear column happens only through the constructor
                // map.
                SetValue(nameof(CanClearEvents), value);
                _CanClearEvents = value;
            }
        }

        string _DefaultNetObjectID;

        [PropertyAttribute("DefaultNetObjectID")]
        public string DefaultNetObjectID
        {
            get
            {
                return _DefaultNetObjectID;
            }

            set
            {
                SetValue(nameof(DefaultNetObjectID), value);
                _DefaultNetObjectID = value;
            }
        }

        string _DisableSessionTimeout;

        [PropertyAttribute("DisableSessionTimeout")]
        public string DisableSessionTimeout
        {
            get
            {
                return _DisableSessionTimeout;
            }

            set
            {
                SetValue(nameof(DisableSessionTimeout), value);
                _DisableSessionTimeout = value;
            }
        }

        /// <summary>
        /// Also a nullable char, and mapped to the AccountEnabled column rather than a column named
        /// Enabled. Null here means the value is unknown, not that the account is disabled.
        /// </summary>
        char? _Enabled;

        /// <summary>
        /// Boolean flag specifying whether the account is disabled or enabled. Users will be unable to login to Orion products if the account is disabled.
        ///</summary>
        [PropertyAttribute("Enabled")]
        public char? Enabled
        {
            get
            {
                return _Enabled;
            }

            set
            {
                SetValue(nameof(Enabled), value);
                _Enabled = value;
            }
        }

        /// <summary>
        /// Nullable DateTime. The class does no time zone conversion, so the value carries whatever
        /// Kind the setter or the read supplies.
        /// </summary>
        global::System.DateTime? _Expires;

        [PropertyAttribute("Expires")]
        public global::System.DateTime? Expires
        {
            get
            {
                return _Expires;
            }

            set
            {
                SetValue(nameof(Expires), value);
                _Expires = value;
            }
        }

        /// <summary>
        /// The comma-separated group list is kept as one raw string. Splitting it into names, and
        /// handling an empty or null value, is left to the caller.
        /// </summary>
        string _GroupInfo;

        /// <summary>
        /// Groups for which an account is a member of (comma separated list)
        ///</summary>
        [PropertyAttribute("GroupInfo")]
        public string GroupInfo
        {
            get
            {
                return _GroupInfo;
            }

            set
            {
                SetValue(nameof(GroupInfo), value);
                _GroupInfo = value;
            }
        }

        /// <summary>
        /// A nullable short, like BadPwdCount; null and zero are kept distinct.
        /// </summary>
        short? _GroupPriority;

        /// <summary>
        /// Priority level for an account group
        ///</summary>
        [PropertyAttribute("GroupPriority")]
        public short? GroupPriority
        {
            get
            {
                return _GroupPriority;
            }

            set
            {
                SetValue(nameof(GroupPriority), value);
                _GroupPriority = value;
            }
        }

        /// <summary>
        /// The dashboard and view identifiers are nullable ints with no link to Dashboard or View
        /// entities. Resolving them to records needs a separate query.
        /// </summary>
        int? _HomePageDashboardID;

        [PropertyAttribute("HomePageDashboardID")]
        public int? HomePageDashboardID
        {
            get
            {
                return _HomePageDashboardID;
            }

            set
            {
                SetValue(nameof(HomePageDashboardID), value);
                _HomePageDashboardID = value;
            }
        }

        int? _HomePageViewID;

        [PropertyAttribute("HomePageViewID")]
        public int? HomePageViewID
        {
            get
            {
                return _HomePageViewID;
            }

            set
            {
                SetValue(nameof(HomePageViewID), value);
                _HomePageViewID = value;
            }
        }

        /// <summary>
        /// Nullable, which matches the null default described in the summary. An account that has
        /// never logged in reads back as null, not as DateTime.MinValue.
        /// </summary>
        global::System.DateTime? _LastLogin;

        /// <summary>
        /// Date and time the user last logged into Orion. The database default is null.
        ///</summary>
        [PropertyAttribute("LastLogin")]
        public global::System.DateTime? LastLogin
        {
            get
            {
                return _LastLogin;
            }

            set
            {
                SetValue(nameof(LastLogin), value);
                _LastLogin = value;
            }
        }

        /// <summary>
        /// The three LimitationID properties are independent nullable ints. Each is mapped to its
        /// own column and set through its own call to SetValue.
        /// </summary>
        int? _LimitationID1;

        /// <summary>
        /// Account limitation value to be used by a class implementation of System.Security.IAccountLimitation
        ///</summary>
        [PropertyAttribute("LimitationID1")]
        public int? LimitationID1
        {
            get
            {
                return _LimitationID1;
            }

            set
            {
                SetValue(nameof(LimitationID1), value);
                _LimitationID1 = value;
            }
        }

        int? _LimitationID2;

        /// <summary>
        /// Account limitation value to be used by a class implementation of System.Security.IAccountLimitation
        ///</summary>
        [PropertyAttribute("LimitationID2")]
        public int? LimitationID2
        {
            get
            {
                return _LimitationID2;
            }

            set
            {
                SetValue(nameof(LimitationID2), value);
                _LimitationID2 = value;
            }
        }

        int? _LimitationID3;

        /// <summary>
        /// Account limitation value to be used by a class implementation of System.Security.IAccountLimitation
        ///</summary>
        [PropertyAttribute("LimitationID3")]
        public int? LimitationID3
        {
            get
            {
                return _LimitationID3;
            }

            set
            {
                SetValue(nameof(LimitationID3), value);
                _LimitationID3 = value;
            }
        }

        /// <summary>
        /// Nullable DateTime; a null value carries no lockout time at all.
        /// </summary>
        global::System.DateTime? _LockoutTime;

        /// <summary>
        /// Time at which the account will be unlocked due to too many failed login attempts.
        ///</summary>
        [PropertyAttribute("LockoutTime")]
        public global::System.DateTime? LockoutTime
        {
            get
            {
                return _LockoutTime;
            }

            set
            {
                SetValue(nameof(LockoutTime), value);
                _LockoutTime = value;
            }
        }

        string _MenuName;

        /// <summary>
        /// Name of the Orion menu bar assigned to the user
        ///</summary>
        [PropertyAttribute("MenuName")]
        public string MenuName
        {
            get
            {
                return _MenuName;
            }

            set
            {
                SetValue(nameof(MenuName), value);
                _MenuName = value;
            }
        }

        /// <summary>
        /// Nullable DateTime with no summary; null means no value was supplied.
        /// </summary>
        global::System.DateTime? _PasswordExpirationDate;

        [PropertyAttribute("PasswordExpirationDate")]
        public global::System.DateTime? PasswordExpirationDate
        {
            get
            {
                return _PasswordExpirationDate;
            }

            set
            {
                SetValue(nameof(PasswordExpirationDate), value);
                _PasswordExpirationDate = value;
            }
        }

        /// <summary>
        /// A plain string, passed through unchanged like the other text properties.
        /// </summary>
        string _ReportFolder;

        [PropertyAttribute("ReportFolder")]
        public string ReportFolder
        {
            get
            {
                return _ReportFolder;
            }

            set
            {
                SetValue(nameof(ReportFolder), value);
                _ReportFolder = value;
            }
        }

        /// <summary>
        /// Holds a raw identifier in the same way as HomePageDashboardID; no related entity is
        /// loaded from it.
        /// </summary>
        int? _SummaryDashboardID;

        [PropertyAttribute("SummaryDashboardID")]
        public int? SummaryDashboardID
        {
            get
            {
                return _SummaryDashboardID;
            }

            set
            {
                SetValue(nameof(SummaryDashboardID), value);
                _SummaryDashboardID = value;
            }
        }

        /// <summary>
        /// The last scalar property in the constructor map; everything after it is a navigation
        /// member or an operation wrapper.
        /// </summary>
        int? _SummaryViewID;

        [PropertyAttribute("SummaryViewID")]
        public int? SummaryViewID
        {
            get
            {
                return _SummaryViewID;
            }

            set
            {
                SetValue(nameof(SummaryViewID), value);
                _SummaryViewID = value;
            }
        }

        /// <summary>
        /// A single-valued navigation property with an auto-implemented backing store. It has no
        /// SetValue call and no entry in the constructor map, so setting it goes through no change
        /// reporting. It is separate from the _AuditingEvents field declared next, even though the
        /// names are alike.
        /// </summary>
        [PropertyAttribute("AuditingEvents", NavigationProperty = true)]
        public AuditingEvents AuditingEvents { get; set; }

        /// <summary>
        /// Cache for the related records. It stays null until GetAuditingEvents runs, and each call
        /// to that method replaces it with the latest query result.
        /// </summary>
        List<object> _AuditingEvents;

        [PropertyAttribute("AssociatedAuditingEvents", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<AuditingEvents> AssociatedAuditingEvents
        {
            get
            {
                // Casts the cached objects back to AuditingEvents. ToList builds a new list on
                // each read, so changes to the returned list do not change the cache. Whenever
                // CastCollection returns null, for example before any Get call has filled the
                // cache, this property returns null.
                return CastCollection<AuditingEvents>(_AuditingEvents)?.ToList();
            }
        }

        // gets all associated auditingevents
        public global::System.Collections.Generic.List<AuditingEvents> GetAuditingEvents(SwisContext ctx)
        {
            // A null context fails here, before any query is built.
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));
            // Uri is an inherited member. An entity built in memory and never created or read has
            // no Uri, so this throws ArgumentNullException, not an empty list.
            if(string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
            // Filters related records on their Account navigation Uri. ToList runs the query at
            // once, so the context has to remain usable for the whole call.
            var associated=ctx.Entity<AuditingEvents>().Where(p=> p.Account.Uri == Uri).ToList();
            // The cache is overwritten only after the query succeeds. A query that throws leaves
            // the earlier cached list in place.
            _AuditingEvents = CastCollection<object>(associated);
            // The caller gets the same typed list whose elements were cached; an account with no
            // related records gets an empty list.
            return associated;
        }

        /// <summary>
        /// Same single-reference pattern as AuditingEvents, here typed to the Web FavoriteResource
        /// entity.
        /// </summary>
        [PropertyAttribute("FavoriteResources", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource FavoriteResources { get; set; }

        /// <summary>
        /// Stays null until GetFavoriteResources stores a result.
        /// </summary>
        List<object> _FavoriteResources;

        [PropertyAttribute("AssociatedFavoriteResources", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource> AssociatedFavoriteResources
        {
            get
            {
                // Returns a new typed copy of the cached favourites on each read, or null when
                // CastCollection returns null.
                return CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource>(_FavoriteResources)?.ToList();
            }
        }

        // gets all associated webfavoriteresources
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource> GetFavoriteResources(SwisContext ctx)
        {
            // The context and Uri are checked in this order, so a null context is reported even
            // when Uri is also missing.
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));
            if(string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
            // Unlike the other three Get methods, this filter goes through the related entity's
            // Accounts property, not Account. Renaming either navigation has to keep this lambda
            // in step with it.
            var associated=ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.FavoriteResource>().Where(p=> p.Accounts.Uri == Uri).ToList();
            // Replaces the favourites cache with the objects just queried.
            _FavoriteResources = CastCollection<object>(associated);
            return associated;
        }

        /// <summary>
        /// Single-reference navigation typed to the Web ResourceUserSetting entity; it is not
        /// filled by GetWebResourceSettings.
        /// </summary>
        [PropertyAttribute("WebResourceSettings", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting WebResourceSettings { get; set; }

        /// <summary>
        /// Cache filled only by GetWebResourceSettings.
        /// </summary>
        List<object> _WebResourceSettings;

        [PropertyAttribute("AssociatedWebResourceSettings", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting> AssociatedWebResourceSettings
        {
            get
            {
                // Reads from the cache without querying, so it shows the result of the last
                // GetWebResourceSettings call, however old that result is.
                return CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting>(_WebResourceSettings)?.ToList();
            }
        }

        // gets all associated webresourceusersettings
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting> GetWebResourceSettings(SwisContext ctx)
        {
            // Guards against a missing context before any query is built.
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));
            // A read or created entity supplies the Uri that this check needs.
            if(string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
            // Matches settings whose Account navigation Uri equals this account's Uri; the query
            // runs at once because of ToList.
            var associated=ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ResourceUserSetting>().Where(p=> p.Account.Uri == Uri).ToList();
            // The cast to object lets all four caches share the List<object> field type.
            _WebResourceSettings = CastCollection<object>(associated);
            return associated;
        }

        /// <summary>
        /// Single-reference navigation typed to the Web View entity; it is unrelated to the integer
        /// view ID properties above.
        /// </summary>
        [PropertyAttribute("WebViews", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View WebViews { get; set; }

        /// <summary>
        /// Cache filled only by GetWebViews; it stays null until then.
        /// </summary>
        List<object> _WebViews;

        [PropertyAttribute("AssociatedWebViews", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View> AssociatedWebViews
        {
            get
            {
                // Returns null whenever CastCollection returns null, so check for null before
                // iterating.
                return CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View>(_WebViews)?.ToList();
            }
        }

        // gets all associated views
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View> GetWebViews(SwisContext ctx)
        {
            // The context check comes first, then the Uri check, as in the other Get methods.
            if (ctx == null) throw new ArgumentNullException(nameof(ctx));
            if(string.IsNullOrEmpty(Uri)) throw new ArgumentNullException(nameof(Uri));
            // Selects views whose Account navigation Uri equals this account's Uri and runs the
            // query at once.
            var associated=ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View>().Where(p=> p.Account.Uri == Uri).ToList();
            // Replaces the views cache with the newly queried list.
            _WebViews = CastCollection<object>(associated);
            return associated;
        }

        /// <summary>
        /// Calls a named verb on the entity. The verb name comes from nameof, so renaming this
        /// method changes the verb that is sent. The parameters go through positionally with no
        /// count or type check here, and the result is returned as T.
        /// </summary>
        public static T ChangePassword<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(ChangePassword), parameters);
        }

        /// <summary>
        /// The void overload calls the same verb with object as the result type and discards
        /// whatever comes back.
        /// </summary>
        public static void ChangePassword(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(ChangePassword), parameters);
        }

        /// <summary>
        /// Each method from here on follows the same pattern: a generic overload that returns the
        /// verb's result and a void overload that drops it. Only the verb name differs between
        /// them.
        /// </summary>
        public static T CreateAccount<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(CreateAccount), parameters);
        }

        public static void CreateAccount(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(CreateAccount), parameters);
        }

        /// <summary>
        /// Returning the result makes sense here, since a caller that wants the created token uses
        /// the generic overload.
        /// </summary>
        public static T CreateOneTimeLoginToken<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(CreateOneTimeLoginToken), parameters);
        }

        public static void CreateOneTimeLoginToken(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(CreateOneTimeLoginToken), parameters);
        }

        public static T CreateOrionAccount<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(CreateOrionAccount), parameters);
        }

        public static void CreateOrionAccount(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(CreateOrionAccount), parameters);
        }

        /// <summary>
        /// The argument order is not checked locally; whatever order the caller gives is the order
        /// in which it reaches Invoke.
        /// </summary>
        public static T CreateSamlAccount<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(CreateSamlAccount), parameters);
        }

        public static void CreateSamlAccount(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(CreateSamlAccount), parameters);
        }

        public static T CreateVirtualAccount<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(CreateVirtualAccount), parameters);
        }

        public static void CreateVirtualAccount(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(CreateVirtualAccount), parameters);
        }

        public static T CreateWindowsAccount<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(CreateWindowsAccount), parameters);
        }

        public static void CreateWindowsAccount(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(CreateWindowsAccount), parameters);
        }

        /// <summary>
        /// DeleteAccount is a named verb with its own parameters. It differs from Delete further
        /// down, which passes an entity instance to SwisEntity.Delete.
        /// </summary>
        public static T DeleteAccount<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(DeleteAccount), parameters);
        }

        public static void DeleteAccount(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(DeleteAccount), parameters);
        }

        public static T ResetPassword<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(ResetPassword), parameters);
        }

        public static void ResetPassword(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(ResetPassword), parameters);
        }

        /// <summary>
        /// UpdateAccount sends its parameters as a verb call. It differs from Update below, which
        /// works from this entity's property values and an optional list of property names.
        /// </summary>
        public static T UpdateAccount<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Accounts", nameof(UpdateAccount), parameters);
        }

        public static void UpdateAccount(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Accounts", nameof(UpdateAccount), parameters);
        }

        /// <summary>
        /// Passes the given entity and the entity name string to SwisEntity and returns the
        /// Accounts object that SwisEntity.Create returns.
        /// </summary>
        public static Accounts Create(SwisContext db, Accounts entityToCreate)
        {
            return SwisEntity.Create<Accounts>(db, "Orion.Accounts", entityToCreate);
        }

        /// <summary>
        /// Uses this instance as the data to create. The caller receives the returned object and
        /// keeps this instance as well.
        /// </summary>
        public Accounts Create(SwisContext db)
        {
            return SwisEntity.Create<Accounts>(db, "Orion.Accounts", this);
        }

        /// <summary>
        /// The parameter named Uri hides the inherited Uri member, so this static read uses only
        /// the caller's value.
        /// </summary>
        public static Accounts Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Accounts>(db, Uri);
        }

        public Accounts Read(SwisContext db)
        {
            // Uses this instance's own Uri and returns what SwisEntity.Read gives back; this
            // instance's fields are not changed here.
            return SwisEntity.Read<Accounts>(db, Uri);
        }

        /// <summary>
        /// Updates the properties in entity that are not equal to null.
        ///
        /// If the propertySet array has values then it will update the properties in that array.
        /// </summary>
        public static void Update(SwisContext db, Accounts entityToUpdate, string[] propertySet = null)
        {
            // Because every scalar here can be null, any property left unset is skipped by the
            // null rule in the summary, unless it is named in propertySet.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates the properties in entity that are not equal to null.
        ///
        /// If the propertySet array has values then it will update the properties in that array.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Sends this instance's current values with the same propertySet rule as the static
            // overload.
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Accounts entityToDelete)
        {
            // The entity is passed through unchanged; how it is identified for deletion is decided
            // inside SwisEntity.Delete.
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, Accounts[] entitiesToDelete)
        {
            // Hands the whole array to SwisEntity in one call rather than calling Delete once per
            // entity.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            // Deletes using this instance; its fields and caches stay as they were afterwards.
            SwisEntity.Delete(db, this);
        }

    }

}

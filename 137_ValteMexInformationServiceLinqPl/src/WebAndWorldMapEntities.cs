/*
 * Typed wrappers for eight named entities: web community strings, web settings, websites,
 * per-account web settings, world-map points, point labels, favorite resources and menu entries.
 * Each constructor fills propertyMapping from property names to column paths, and each property
 * setter hands the new value to SetValue before writing its backing field. The Create, Read,
 * Update, Delete and BulkDelete methods forward to SwisEntity static helpers. Point, PointLabel
 * and FavoriteResource also run LINQ queries through a SwisContext and cache the results, and
 * their Associated* properties read that cache. The System.Linq import supplies the query syntax
 * and ToList calls those classes use.
 */
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// The name in EntityAttribute is repeated as a string literal in both Create methods below, so
    /// renaming the entity means changing all three in step; Read, Update and Delete take no name
    /// and work only from the Uri or the entity object.
    /// </summary>
    [EntityAttribute("Orion.WebCommunityStrings")]
    public class WebCommunityStrings : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {

        /// <summary>
        /// A new dictionary is built for every instance. Its keys are the same strings used in
        /// PropertyAttribute and in the SetValue calls, and its values are table.column paths, so a
        /// property added without an entry here has no column mapped for it.
        /// </summary>
        public WebCommunityStrings()
        {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"CommunityString", "dbo.WebCommunityStrings.CommunityString"},
                {"GUID", "dbo.WebCommunityStrings.GUID"}
            };
        }

        /// <summary>
        /// Backing field for CommunityString; it stays null until the setter runs.
        /// </summary>
        private string _CommunityString;
        [PropertyAttribute("CommunityString")]
        public string CommunityString
        {
            get { return _CommunityString; }
            // SetValue receives the value before the field is written, so if SetValue throws, the
            // getter still returns the previous value.
            set
            {
                SetValue("CommunityString", value);
                _CommunityString = value;
            }
        }

        private global::System.Nullable<global::System.Guid> _GUID;
        /// <summary>
        /// GUID is the only property marked Key here; being nullable, it reads null on a freshly
        /// constructed instance until a caller or a read fills it.
        /// </summary>
        [PropertyAttribute("GUID", Key = true)]
        public global::System.Nullable<global::System.Guid> GUID
        {
            get { return _GUID; }
            set
            {
                SetValue("GUID", value);
                _GUID = value;
            }
        }

        /// <summary>
        /// The static form creates from a passed instance and the instance form below passes this;
        /// both return whatever SwisEntity.Create returns rather than changing the argument in the
        /// code shown.
        /// </summary>
        public static WebCommunityStrings Create(SwisContext db, WebCommunityStrings entityToCreate)
        {
            return SwisEntity.Create<WebCommunityStrings>(db, "Orion.WebCommunityStrings", entityToCreate);
        }

        public WebCommunityStrings Create(SwisContext db)
        {
            return SwisEntity.Create<WebCommunityStrings>(db, "Orion.WebCommunityStrings", this);
        }

        /// <summary>
        /// The parameter named Uri shadows the inherited Uri property by name only; in this static
        /// method there is no instance, so the argument alone decides which record is read.
        /// </summary>
        public static WebCommunityStrings Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<WebCommunityStrings>(db, Uri);
        }

        /// <summary>
        /// Reads using this instance's own inherited Uri and returns the result; nothing here
        /// copies that result back into this object, so callers must use the return value.
        /// </summary>
        public WebCommunityStrings Read(SwisContext db)
        {
            return SwisEntity.Read<WebCommunityStrings>(db, Uri);
        }

        /// <summary>
        /// propertySet is passed through untouched and is null when omitted; how a null or empty
        /// set is treated is decided by SwisEntity.Update.
        /// </summary>
        public static void Update(SwisContext db, WebCommunityStrings entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, WebCommunityStrings entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// All entities in the array go to SwisEntity.BulkDelete in a single call instead of one
        /// Delete call per entity.
        /// </summary>
        public static void BulkDelete(SwisContext db, WebCommunityStrings[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Unlike WebCommunityStrings, no property of this class carries Key = true; both mapped
    /// properties are plain strings.
    /// </summary>
    [EntityAttribute("Orion.WebSettings")]
    public class WebSettings : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {

        /// <summary>
        /// Maps the two properties to columns of the same name in dbo.WebSettings.
        /// </summary>
        public WebSettings()
        {
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"SettingName", "dbo.WebSettings.SettingName"},
                {"SettingValue", "dbo.WebSettings.SettingValue"}
            };
        }

        private string _SettingName;
        [PropertyAttribute("SettingName")]
        public string SettingName
        {
            get { return _SettingName; }
            // As with every setter in this class, SetValue gets the property-name string, which
            // must match the PropertyAttribute name and the propertyMapping key exactly.
            set
            {
                SetValue("SettingName", value);
                _SettingName = value;
            }
        }

        private string _SettingValue;
        [PropertyAttribute("SettingValue")]
        public string SettingValue
        {
            get { return _SettingValue; }
            set
            {
                SetValue("SettingValue", value);
                _SettingValue = value;
            }
        }

        /// <summary>
        /// Passes the literal entity name taken from EntityAttribute along with the entity to
        /// create.
        /// </summary>
        public static WebSettings Create(SwisContext db, WebSettings entityToCreate)
        {
            return SwisEntity.Create<WebSettings>(db, "Orion.WebSettings", entityToCreate);
        }

        public WebSettings Create(SwisContext db)
        {
            return SwisEntity.Create<WebSettings>(db, "Orion.WebSettings", this);
        }

        public static WebSettings Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<WebSettings>(db, Uri);
        }

        /// <summary>
        /// Depends on the inherited Uri being set, for example by an earlier Read or Create; the
        /// code here does not check it.
        /// </summary>
        public WebSettings Read(SwisContext db)
        {
            return SwisEntity.Read<WebSettings>(db, Uri);
        }

        public static void Update(SwisContext db, WebSettings entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Instance form of Update; a null propertySet is forwarded exactly as the static overload
        /// forwards it.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, WebSettings entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Array form of delete; an empty array is still passed on to SwisEntity.BulkDelete, and
        /// what happens then is up to that method.
        /// </summary>
        public static void BulkDelete(SwisContext db, WebSettings[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Entity with eight mapped properties, all stored as strings or nullable ints; WebsiteID is
    /// the only key.
    /// </summary>
    [EntityAttribute("Orion.Websites")]
    public class Websites : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {

        public Websites()
        {
            // Each property name maps to a column of the same name in dbo.Websites, so here the
            // keys and column names match one to one.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"ExternalUrl", "dbo.Websites.ExternalUrl"},
                {"FQDN", "dbo.Websites.FQDN"},
                {"IPAddress", "dbo.Websites.IPAddress"},
                {"Port", "dbo.Websites.Port"},
                {"SSLEnabled", "dbo.Websites.SSLEnabled"},
                {"ServerName", "dbo.Websites.ServerName"},
                {"Type", "dbo.Websites.Type"},
                {"WebsiteID", "dbo.Websites.WebsiteID"}
            };
        }

        private string _ExternalUrl;
        [PropertyAttribute("ExternalUrl")]
        public string ExternalUrl
        {
            get { return _ExternalUrl; }
            set
            {
                SetValue("ExternalUrl", value);
                _ExternalUrl = value;
            }
        }

        private string _FQDN;
        [PropertyAttribute("FQDN")]
        public string FQDN
        {
            get { return _FQDN; }
            set
            {
                SetValue("FQDN", value);
                _FQDN = value;
            }
        }

        private string _IPAddress;
        [PropertyAttribute("IPAddress")]
        public string IPAddress
        {
            get { return _IPAddress; }
            set
            {
                SetValue("IPAddress", value);
                _IPAddress = value;
            }
        }

        /// <summary>
        /// Port is int? rather than int, so an unset port reads null instead of 0.
        /// </summary>
        private global::System.Nullable<int> _Port;
        [PropertyAttribute("Port")]
        public global::System.Nullable<int> Port
        {
            get { return _Port; }
            set
            {
                SetValue("Port", value);
                _Port = value;
            }
        }

        /// <summary>
        /// SSLEnabled is held as a nullable int, not a bool, so callers compare it with numbers;
        /// the setter accepts any int value without a range check.
        /// </summary>
        private global::System.Nullable<int> _SSLEnabled;
        [PropertyAttribute("SSLEnabled")]
        public global::System.Nullable<int> SSLEnabled
        {
            get { return _SSLEnabled; }
            set
            {
                SetValue("SSLEnabled", value);
                _SSLEnabled = value;
            }
        }

        private string _ServerName;
        [PropertyAttribute("ServerName")]
        public string ServerName
        {
            get { return _ServerName; }
            set
            {
                SetValue("ServerName", value);
                _ServerName = value;
            }
        }

        /// <summary>
        /// The property named Type hides nothing in this class, but inside these classes
        /// System.Type must be written with its namespace to be told apart from it.
        /// </summary>
        private string _Type;
        [PropertyAttribute("Type")]
        public string Type
        {
            get { return _Type; }
            set
            {
                SetValue("Type", value);
                _Type = value;
            }
        }

        private global::System.Nullable<int> _WebsiteID;
        /// <summary>
        /// WebsiteID is the key property; like the other nullable keys in this file it is null on a
        /// new instance.
        /// </summary>
        [PropertyAttribute("WebsiteID", Key = true)]
        public global::System.Nullable<int> WebsiteID
        {
            get { return _WebsiteID; }
            set
            {
                SetValue("WebsiteID", value);
                _WebsiteID = value;
            }
        }

        public static Websites Create(SwisContext db, Websites entityToCreate)
        {
            return SwisEntity.Create<Websites>(db, "Orion.Websites", entityToCreate);
        }

        public Websites Create(SwisContext db)
        {
            return SwisEntity.Create<Websites>(db, "Orion.Websites", this);
        }

        /// <summary>
        /// Static read by an explicit Uri string; an empty or null string is handed to
        /// SwisEntity.Read without a check here.
        /// </summary>
        public static Websites Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Websites>(db, Uri);
        }

        public Websites Read(SwisContext db)
        {
            return SwisEntity.Read<Websites>(db, Uri);
        }

        public static void Update(SwisContext db, Websites entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Websites entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Sends the whole array to SwisEntity.BulkDelete in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, Websites[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Per-account settings entity whose key is made of two properties, AccountID and SettingName.
    /// </summary>
    [EntityAttribute("Orion.WebUserSettings")]
    public class WebUserSettings : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {

        public WebUserSettings()
        {
            // The three columns come from dbo.WebUserSettings; SettingValue is the only mapped
            // property that is not part of the key.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"AccountID", "dbo.WebUserSettings.AccountID"},
                {"SettingName", "dbo.WebUserSettings.SettingName"},
                {"SettingValue", "dbo.WebUserSettings.SettingValue"}
            };
        }

        private string _AccountID;
        /// <summary>
        /// First half of the composite key; with SettingName below, each account can hold one
        /// SettingValue per setting name.
        /// </summary>
        [PropertyAttribute("AccountID", Key = true)]
        public string AccountID
        {
            get { return _AccountID; }
            set
            {
                SetValue("AccountID", value);
                _AccountID = value;
            }
        }

        private string _SettingName;
        /// <summary>
        /// Second half of the composite key. The same SettingName text used under a different
        /// AccountID is a different key.
        /// </summary>
        [PropertyAttribute("SettingName", Key = true)]
        public string SettingName
        {
            get { return _SettingName; }
            set
            {
                SetValue("SettingName", value);
                _SettingName = value;
            }
        }

        private string _SettingValue;
        [PropertyAttribute("SettingValue")]
        public string SettingValue
        {
            get { return _SettingValue; }
            set
            {
                SetValue("SettingValue", value);
                _SettingValue = value;
            }
        }

        /// <summary>
        /// Creation goes through the same SwisEntity.Create path as the other classes, with this
        /// entity's name literal.
        /// </summary>
        public static WebUserSettings Create(SwisContext db, WebUserSettings entityToCreate)
        {
            return SwisEntity.Create<WebUserSettings>(db, "Orion.WebUserSettings", entityToCreate);
        }

        public WebUserSettings Create(SwisContext db)
        {
            return SwisEntity.Create<WebUserSettings>(db, "Orion.WebUserSettings", this);
        }

        public static WebUserSettings Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<WebUserSettings>(db, Uri);
        }

        public WebUserSettings Read(SwisContext db)
        {
            return SwisEntity.Read<WebUserSettings>(db, Uri);
        }

        public static void Update(SwisContext db, WebUserSettings entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        /// <summary>
        /// Updates this instance; propertySet is forwarded as given.
        /// </summary>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, WebUserSettings entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, WebUserSettings[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap
{
    /// <summary>
    /// World-map point entity with scalar coordinates plus navigation properties to a label and to
    /// Nodes, each paired with a query method that caches its results.
    /// </summary>
    [EntityAttribute("Orion.WorldMap.Point")]
    public class Point : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {

        public Point()
        {
            // PointId maps to column Id and not to a column named PointId, so the property name
            // and column name differ here. The navigation properties have no entry in this map.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"AutoAdded", "dbo.WorldMapPoints.AutoAdded"},
                {"Instance", "dbo.WorldMapPoints.Instance"},
                {"InstanceID", "dbo.WorldMapPoints.InstanceID"},
                {"Latitude", "dbo.WorldMapPoints.Latitude"},
                {"Longitude", "dbo.WorldMapPoints.Longitude"},
                {"PointId", "dbo.WorldMapPoints.Id"},
                {"StreetAddress", "dbo.WorldMapPoints.StreetAddress"}
            };
        }

        /// <summary>
        /// Backing field for AutoAdded below; the Group auto-property declared between them has no
        /// backing field and never calls SetValue.
        /// </summary>
        private global::System.Nullable<bool> _AutoAdded;
        /// <summary>Navigation to the group the point stands for; the Core plug-in filters on it.</summary>
        [PropertyAttribute("Group", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.System.Entity Group { get; set; }

        [PropertyAttribute("AutoAdded")]
        public global::System.Nullable<bool> AutoAdded
        {
            get { return _AutoAdded; }
            set
            {
                SetValue("AutoAdded", value);
                _AutoAdded = value;
            }
        }

        private string _Instance;
        /// <summary>
        /// Instance and InstanceID below are both marked Key, so together they identify a point;
        /// PointId, though mapped to the Id column, is not a key.
        /// </summary>
        [PropertyAttribute("Instance", Key = true)]
        public string Instance
        {
            get { return _Instance; }
            set
            {
                SetValue("Instance", value);
                _Instance = value;
            }
        }

        private string _InstanceID;
        [PropertyAttribute("InstanceID", Key = true)]
        public string InstanceID
        {
            get { return _InstanceID; }
            set
            {
                SetValue("InstanceID", value);
                _InstanceID = value;
            }
        }

        /// <summary>
        /// Latitude and Longitude are nullable doubles, and their setters pass any value through,
        /// including out-of-range degrees or NaN.
        /// </summary>
        private global::System.Nullable<double> _Latitude;
        [PropertyAttribute("Latitude")]
        public global::System.Nullable<double> Latitude
        {
            get { return _Latitude; }
            set
            {
                SetValue("Latitude", value);
                _Latitude = value;
            }
        }

        private global::System.Nullable<double> _Longitude;
        [PropertyAttribute("Longitude")]
        public global::System.Nullable<double> Longitude
        {
            get { return _Longitude; }
            set
            {
                SetValue("Longitude", value);
                _Longitude = value;
            }
        }

        private global::System.Nullable<int> _PointId;
        /// <summary>
        /// Plain mapped property; setting it goes through SetValue like the scalar properties but
        /// does not change the key, which is Instance plus InstanceID.
        /// </summary>
        [PropertyAttribute("PointId")]
        public global::System.Nullable<int> PointId
        {
            get { return _PointId; }
            set
            {
                SetValue("PointId", value);
                _PointId = value;
            }
        }

        private string _StreetAddress;
        [PropertyAttribute("StreetAddress")]
        public string StreetAddress
        {
            get { return _StreetAddress; }
            set
            {
                SetValue("StreetAddress", value);
                _StreetAddress = value;
            }
        }

        /// <summary>
        /// A plain auto-property: assigning it does not call SetValue, and it has no
        /// propertyMapping entry. The query in PointLabel.GetWorldMapPoint filters on Label.Uri.
        /// </summary>
        [PropertyAttribute("Label", NavigationProperty = true)]
        public PointLabel Label { get; set; }

        /// <summary>
        /// Cache of the last GetLabel result, stored as List&lt;object&gt;; GetLabel is the only
        /// code that writes it.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Label;
        [PropertyAttribute("AssociatedLabel", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<PointLabel> AssociatedLabel
        {
            // Casts the cached objects back to PointLabel and copies them with ToList, so each
            // read returns a fresh list and edits to it never reach _Label. The null test passes a
            // null cast result through instead of calling ToList on it.
            get
            {
                var temp = CastCollection<PointLabel>(_Label);
                return temp == null ? null : temp.ToList();
            }
        }

        /// <summary>
        /// Loads every PointLabel whose WorldMapPoint has this point's Uri, caches the list for
        /// AssociatedLabel, and returns it. Call it before reading AssociatedLabel, or the cache
        /// holds nothing from this point.
        /// </summary>
        public global::System.Collections.Generic.List<PointLabel> GetLabel(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            // An empty Uri also throws ArgumentNullException, under the parameter name "Uri", even
            // though Uri is a property and not a parameter.
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }

            // ToList runs the query right away, so the cached result reflects the data at the time
            // of this call and is not refreshed later.
            var result = (from p in ctx.Entity<PointLabel>() where p.WorldMapPoint.Uri == this.Uri select p).ToList();
            // The caller receives the same list object that was queried, while AssociatedLabel
            // later returns copies cast from the cache.
            _Label = CastCollection<object>(result);
            return result;
        }

        /// <summary>
        /// Auto-property like Label; the query in GetNode filters Nodes on their WorldMapPoint.Uri
        /// instead of reading this property.
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty = true)]
        public Nodes Node { get; set; }

        /// <summary>
        /// Cache of the last GetNode result; it is written only by GetNode and read only by
        /// AssociatedNode.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Node;
        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<Nodes> AssociatedNode
        {
            // Same cast-and-copy pattern as AssociatedLabel: a fresh Nodes list on each read, or
            // null when the cast gives null.
            get
            {
                var temp = CastCollection<Nodes>(_Node);
                return temp == null ? null : temp.ToList();
            }
        }

        /// <summary>
        /// Same guards and caching as GetLabel, but it queries Nodes whose WorldMapPoint Uri equals
        /// this point's Uri.
        /// </summary>
        public global::System.Collections.Generic.List<Nodes> GetNode(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }

            // A Nodes entity lacking a WorldMapPoint simply fails to match the Uri comparison and
            // drops out of the result.
            var result = (from p in ctx.Entity<Nodes>() where p.WorldMapPoint.Uri == this.Uri select p).ToList();
            _Node = CastCollection<object>(result);
            return result;
        }

        public static Point Create(SwisContext db, Point entityToCreate)
        {
            // Entity name literal as in EntityAttribute on Point; keep the two equal.
            return SwisEntity.Create<Point>(db, "Orion.WorldMap.Point", entityToCreate);
        }

        public Point Create(SwisContext db)
        {
            return SwisEntity.Create<Point>(db, "Orion.WorldMap.Point", this);
        }

        public static Point Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Point>(db, Uri);
        }

        /// <summary>
        /// Reads with this point's Uri; unlike GetLabel and GetNode, there is no empty-Uri guard
        /// here.
        /// </summary>
        public Point Read(SwisContext db)
        {
            return SwisEntity.Read<Point>(db, Uri);
        }

        public static void Update(SwisContext db, Point entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Point entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, Point[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap
{
    /// <summary>
    /// Label entity for world-map points, keyed by LabelId, with a query back to the points that
    /// use it.
    /// </summary>
    [EntityAttribute("Orion.WorldMap.PointLabel")]
    public class PointLabel : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {

        public PointLabel()
        {
            // Maps LabelId and Title to columns of dbo.WorldMapPointLabel.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"LabelId", "dbo.WorldMapPointLabel.LabelId"},
                {"Title", "dbo.WorldMapPointLabel.Title"}
            };
        }

        private global::System.Nullable<int> _LabelId;
        /// <summary>
        /// LabelId is the single key; it is nullable and reads null until set.
        /// </summary>
        [PropertyAttribute("LabelId", Key = true)]
        public global::System.Nullable<int> LabelId
        {
            get { return _LabelId; }
            set
            {
                SetValue("LabelId", value);
                _LabelId = value;
            }
        }

        private string _Title;
        [PropertyAttribute("Title")]
        public string Title
        {
            get { return _Title; }
            set
            {
                SetValue("Title", value);
                _Title = value;
            }
        }

        /// <summary>
        /// Navigation to the owning point. Point.GetLabel filters labels on WorldMapPoint.Uri, so
        /// this property is the link that query walks.
        /// </summary>
        [PropertyAttribute("WorldMapPoint", NavigationProperty = true)]
        public Point WorldMapPoint { get; set; }

        /// <summary>
        /// Cache of the last GetWorldMapPoint result, stored as objects like the caches in Point.
        /// </summary>
        private global::System.Collections.Generic.List<object> _WorldMapPoint;
        [PropertyAttribute("AssociatedWorldMapPoint", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<Point> AssociatedWorldMapPoint
        {
            // Returns a cast copy of the cache, or null when the cast gives null, so edits to the
            // returned list never change the cache.
            get
            {
                var temp = CastCollection<Point>(_WorldMapPoint);
                return temp == null ? null : temp.ToList();
            }
        }

        /// <summary>
        /// Reverse of Point.GetLabel: finds every Point whose Label has this label's Uri, caches
        /// the list and returns it. It throws for a null context or a null or empty Uri.
        /// </summary>
        public global::System.Collections.Generic.List<Point> GetWorldMapPoint(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }

            // A point whose Label is unset does not match and is left out.
            var result = (from p in ctx.Entity<Point>() where p.Label.Uri == this.Uri select p).ToList();
            // Overwrites any earlier cache, so AssociatedWorldMapPoint always reflects only the
            // latest call.
            _WorldMapPoint = CastCollection<object>(result);
            return result;
        }

        public static PointLabel Create(SwisContext db, PointLabel entityToCreate)
        {
            return SwisEntity.Create<PointLabel>(db, "Orion.WorldMap.PointLabel", entityToCreate);
        }

        public PointLabel Create(SwisContext db)
        {
            return SwisEntity.Create<PointLabel>(db, "Orion.WorldMap.PointLabel", this);
        }

        public static PointLabel Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<PointLabel>(db, Uri);
        }

        public PointLabel Read(SwisContext db)
        {
            // Reads using this label's inherited Uri and returns the result for the caller to use.
            return SwisEntity.Read<PointLabel>(db, Uri);
        }

        public static void Update(SwisContext db, PointLabel entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, PointLabel entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, PointLabel[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    /// <summary>
    /// Favorite-resource entity keyed by ID, with a navigation to Accounts and a query over them.
    /// </summary>
    [EntityAttribute("Orion.Web.FavoriteResource")]
    public class FavoriteResource : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {

        public FavoriteResource()
        {
            // ID maps to column FavoriteResourceID; the other two keys match their column names.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"AccountID", "dbo.FavoriteResource.AccountID"},
                {"ID", "dbo.FavoriteResource.FavoriteResourceID"},
                {"ResourcePath", "dbo.FavoriteResource.ResourcePath"}
            };
        }

        private string _AccountID;
        /// <summary>
        /// Here AccountID is not a key, unlike in WebUserSettings, so many favorites can share one
        /// account.
        /// </summary>
        [PropertyAttribute("AccountID")]
        public string AccountID
        {
            get { return _AccountID; }
            set
            {
                SetValue("AccountID", value);
                _AccountID = value;
            }
        }

        private global::System.Nullable<int> _ID;
        /// <summary>
        /// ID is the only key; it is nullable and reads null on a new instance.
        /// </summary>
        [PropertyAttribute("ID", Key = true)]
        public global::System.Nullable<int> ID
        {
            get { return _ID; }
            set
            {
                SetValue("ID", value);
                _ID = value;
            }
        }

        private string _ResourcePath;
        [PropertyAttribute("ResourcePath")]
        public string ResourcePath
        {
            get { return _ResourcePath; }
            set
            {
                SetValue("ResourcePath", value);
                _ResourcePath = value;
            }
        }

        /// <summary>
        /// Auto-property, so assigning it does not call SetValue; GetAccounts builds its filter on
        /// Accounts.FavoriteResources instead.
        /// </summary>
        [PropertyAttribute("Accounts", NavigationProperty = true)]
        public Accounts Accounts { get; set; }

        /// <summary>
        /// Cache of the last GetAccounts result, written only by that method.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Accounts;
        [PropertyAttribute("AssociatedAccounts", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<Accounts> AssociatedAccounts
        {
            // Cast-and-copy read of the cache, or null when the cast gives null, as in the other
            // Associated* properties.
            get
            {
                var temp = CastCollection<Accounts>(_Accounts);
                return temp == null ? null : temp.ToList();
            }
        }

        /// <summary>
        /// Queries the Accounts whose FavoriteResources navigation has this favorite's Uri, caches
        /// the list and returns it; a null context or a null or empty Uri throws first.
        /// </summary>
        public global::System.Collections.Generic.List<Accounts> GetAccounts(ValteMex.InformationService.Linq.SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }

            // The match is on FavoriteResources.Uri, so each matched account must be linked
            // through that navigation to this exact favorite.
            var result = (from p in ctx.Entity<Accounts>() where p.FavoriteResources.Uri == this.Uri select p).ToList();
            _Accounts = CastCollection<object>(result);
            return result;
        }

        public static FavoriteResource Create(SwisContext db, FavoriteResource entityToCreate)
        {
            return SwisEntity.Create<FavoriteResource>(db, "Orion.Web.FavoriteResource", entityToCreate);
        }

        public FavoriteResource Create(SwisContext db)
        {
            return SwisEntity.Create<FavoriteResource>(db, "Orion.Web.FavoriteResource", this);
        }

        public static FavoriteResource Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<FavoriteResource>(db, Uri);
        }

        public FavoriteResource Read(SwisContext db)
        {
            return SwisEntity.Read<FavoriteResource>(db, Uri);
        }

        public static void Update(SwisContext db, FavoriteResource entityToUpdate, string[] propertySet = null)
        {
            // Static update; propertySet is forwarded and defaults to null.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, FavoriteResource entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, FavoriteResource[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    /// <summary>
    /// Menu-entry entity with nine mapped properties, no key property and an extra ClearCache
    /// operation.
    /// </summary>
    [EntityAttribute("Orion.Web.Menu")]
    public class Menu : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {

        public Menu()
        {
            // Unlike the other classes, the mapped values here are entity-qualified property paths
            // rather than dbo table.column names.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
                {"Description", "Orion.Web.Menu.Description"},
                {"DisplayName", "Orion.Web.Menu.DisplayName"},
                {"ID", "Orion.Web.Menu.ID"},
                {"Name", "Orion.Web.Menu.Name"},
                {"OpenInNewWindow", "Orion.Web.Menu.OpenInNewWindow"},
                {"ParentID", "Orion.Web.Menu.ParentID"},
                {"SortOrder", "Orion.Web.Menu.SortOrder"},
                {"Type", "Orion.Web.Menu.Type"},
                {"Url", "Orion.Web.Menu.Url"}
            };
        }

        private string _Description;
        [PropertyAttribute("Description")]
        public string Description
        {
            get { return _Description; }
            set
            {
                SetValue("Description", value);
                _Description = value;
            }
        }

        private string _DisplayName;
        [PropertyAttribute("DisplayName")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set
            {
                SetValue("DisplayName", value);
                _DisplayName = value;
            }
        }

        private string _ID;
        /// <summary>
        /// ID is a string here and carries no Key flag; ParentID below is also a string, so parent
        /// links are compared as text.
        /// </summary>
        [PropertyAttribute("ID")]
        public string ID
        {
            get { return _ID; }
            set
            {
                SetValue("ID", value);
                _ID = value;
            }
        }

        private string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get { return _Name; }
            set
            {
                SetValue("Name", value);
                _Name = value;
            }
        }

        private global::System.Nullable<bool> _OpenInNewWindow;
        /// <summary>
        /// Nullable bool, so an entry can be true, false or unset.
        /// </summary>
        [PropertyAttribute("OpenInNewWindow")]
        public global::System.Nullable<bool> OpenInNewWindow
        {
            get { return _OpenInNewWindow; }
            set
            {
                SetValue("OpenInNewWindow", value);
                _OpenInNewWindow = value;
            }
        }

        private string _ParentID;
        [PropertyAttribute("ParentID")]
        public string ParentID
        {
            get { return _ParentID; }
            set
            {
                SetValue("ParentID", value);
                _ParentID = value;
            }
        }

        /// <summary>
        /// SortOrder is nullable and unchecked, so duplicate or negative orders are accepted by the
        /// setter.
        /// </summary>
        private global::System.Nullable<int> _SortOrder;
        [PropertyAttribute("SortOrder")]
        public global::System.Nullable<int> SortOrder
        {
            get { return _SortOrder; }
            set
            {
                SetValue("SortOrder", value);
                _SortOrder = value;
            }
        }

        private string _Type;
        [PropertyAttribute("Type")]
        public string Type
        {
            get { return _Type; }
            set
            {
                SetValue("Type", value);
                _Type = value;
            }
        }

        private string _Url;
        [PropertyAttribute("Url")]
        public string Url
        {
            get { return _Url; }
            set
            {
                SetValue("Url", value);
                _Url = value;
            }
        }

        /// <summary>
        /// Invokes the ClearCache verb on the Menu entity with the given arguments and returns the
        /// result typed as T. T cannot be inferred from the arguments, so calls must name it; a
        /// call without a type argument binds to the void overload below.
        /// </summary>
        public static T ClearCache<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Web.Menu", "ClearCache", parameters);
        }
        /// <summary>
        /// Same invocation with object as the result type; the returned value is discarded.
        /// </summary>
        public static void ClearCache(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Web.Menu", "ClearCache", parameters);
        }

        public static Menu Create(SwisContext db, Menu entityToCreate)
        {
            // Entity name literal as in the class EntityAttribute; a mismatch would create under a
            // different name.
            return SwisEntity.Create<Menu>(db, "Orion.Web.Menu", entityToCreate);
        }

        public Menu Create(SwisContext db)
        {
            return SwisEntity.Create<Menu>(db, "Orion.Web.Menu", this);
        }

        public static Menu Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Menu>(db, Uri);
        }

        public Menu Read(SwisContext db)
        {
            return SwisEntity.Read<Menu>(db, Uri);
        }

        /// <summary>
        /// Forwards to SwisEntity.Update with the given entity and an optional propertySet.
        /// </summary>
        public static void Update(SwisContext db, Menu entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Menu entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Hands the whole array to SwisEntity.BulkDelete at once.
        /// </summary>
        public static void BulkDelete(SwisContext db, Menu[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        /// <summary>
        /// Deletes the entity this instance refers to, as identified by SwisEntity.Delete from the
        /// object passed.
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

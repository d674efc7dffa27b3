/*
 * Defines four entity types: ResourceUserSetting, UserWebView, View and ViewGroup. Each
 * constructor fills propertyMapping, which turns public property names into qualified column
 * names. Each property setter passes the name and value to SetValue before storing them in a
 * private field. Navigation collections are loaded on request. A Get method, given a SwisContext,
 * runs a LINQ query that matches related entities by this object's Uri, caches the result as a
 * list of objects, and returns it. The matching Associated property reads that cache back. The
 * CRUD regions forward to static SwisEntity helpers with each type's entity name string.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
 

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    /// <summary>
    /// Orion Sites Specific WebResourceUserSettings
    /// </summary>
    [EntityAttribute("Orion.Web.ResourceUserSetting")]
    public class ResourceUserSetting : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        public ResourceUserSetting()
        {
            
            // Public names do not always match column names. "ID" maps to
            // "dbo.WebResourceUserSetting.WebResourceUserSettingID", while the other four keep
            // their own names under "dbo.WebResourceUserSetting".
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>{
            {"AccountID","dbo.WebResourceUserSetting.AccountID"},
            {"ID","dbo.WebResourceUserSetting.WebResourceUserSettingID"},
            {"Name","dbo.WebResourceUserSetting.Name"},
            {"Value","dbo.WebResourceUserSetting.Value"},
            {"WebResourceID","dbo.WebResourceUserSetting.WebResourceID"}
            };
        }
         

        /// <summary>
        /// The ID of the user that owns the settings.  Always contains a value mathcing [dbo].[Accounts].[AccountID]
        /// </summary>
        private string _AccountID;
        [PropertyAttribute("AccountID")]
        public string AccountID
        {
            get
            {
                return this._AccountID;
            }
            set
            {
                // SetValue gets the property name and the new value before the field changes. The
                // name must match the PropertyAttribute name and the propertyMapping key,
                // "AccountID".
                SetValue("AccountID", value);
                _AccountID = value;
            }
        }

        private Nullable<int> _ID;
        /// <summary>
        /// Key = true marks ID as this entity's key property. It maps to the
        /// WebResourceUserSettingID column.
        /// </summary>
        [PropertyAttribute("ID", Key = true)]
        public Nullable<int> ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                SetValue("ID", value);
                _ID = value;
            }
        }

        /// <summary>
        /// Name of the setting: Always contains a value (cant be null)
        /// </summary>
        private string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                SetValue("Name", value);
                _Name = value;
            }
        }

        /// <summary>
        /// The user settings value the specified name: Always contains a value (cant be null)
        /// </summary>
        private string _Value;
        [PropertyAttribute("Value")]
        public string Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                SetValue("Value", value);
                _Value = value;
            }
        }

        /// <summary>
        /// The ID of the resource this setting refers to.  Always contains a value mathcing [dbo].[WebResources].[WebResourceID]
        /// </summary>
        private Nullable<int> _WebResourceID;
        [PropertyAttribute("WebResourceID")]
        public Nullable<int> WebResourceID
        {
            get
            {
                return this._WebResourceID;
            }
            set
            {
                SetValue("WebResourceID", value);
                _WebResourceID = value;
            }
        }

        /// <summary>
        /// Navigation property to the <see cref="Orion.Web.Accounts" /> entity.  NULL or a related record.
        /// </summary>
        [PropertyAttribute("Account", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts Account   {get;set;}


        /// <summary>
        /// Stays null until GetAccount runs. After that it holds the last loaded result as plain
        /// objects, and a later GetAccount call replaces it entirely.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Account;
        [PropertyAttribute("AssociatedAccount", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts> AssociatedAccount
        {
            get
            {
                // Converts the cached objects back to Accounts. ToList returns a new list, so
                // changes a caller makes to the returned list do not reach the cache.
                var v = CastCollection<Accounts>(_Account);
                return v == null? null : v.ToList();
            }
        }
        /// <summary>
        /// Load the value of <see cref="AssociatedAccount" />
        /// </summary>
        /// <param name="ctx">The context for the data retrieval</param>
        /// <returns>The retrieved data.</returns>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts> GetAccount(SwisContext ctx)
        {
            // Both checks run before any query is built. A null context or an empty Uri throws,
            // and the cache keeps its old contents.
            if (ctx == null) { throw new ArgumentNullException("ctx"); }
            if (String.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }            
            // ToList runs the query straight away. The filter follows each Accounts record's
            // WebResourceSettings navigation and keeps the records whose Uri equals this setting's
            // Uri.
            var target = ctx.Entity<Accounts>().Where(p => p.WebResourceSettings.Uri == this.Uri).ToList();
            // The cache is written only after the query succeeds, and the list that was fetched is
            // returned. The next read of AssociatedAccount reflects this result.
            _Account = CastCollection<object>(target);
            return target;
        }

        /// <summary>
        /// Navigation property to the <see cref="Orion.Web.Resource" /> entity.  NULL or a related record.
        /// </summary>
        [PropertyAttribute("Resource", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.Resource Resource   {get;set;}


        /// <summary>
        /// Holds the last result of GetResource as objects. It stays null until that method
        /// succeeds.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Resource;
        [PropertyAttribute("AssociatedResource", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.Resource> AssociatedResource
        {
            get
            {
                // Reads the GetResource cache, cast back to Resource, and returns a new list. It
                // is null if the cast result is null.
                var v = CastCollection<Resource>(_Resource);
                return v == null? null : v.ToList();
            }
        }
        /// <summary>
        /// Load the value of <see cref="AssociatedResource" />
        /// </summary>
        /// <param name="ctx">The context for the data retrieval</param>
        /// <returns>The retrieved data.</returns>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.Resource> GetResource(SwisContext ctx)
        {
            if (ctx == null) { throw new ArgumentNullException("ctx"); }
            if (String.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }            
            // Selects every Resource whose UserSettings navigation has this object's Uri, and runs
            // the query immediately with ToList.
            var target = ctx.Entity<Resource>().Where(p => p.UserSettings.Uri == this.Uri).ToList();
            _Resource = CastCollection<object>(target);
            return target;
        }

 
		#region CRUD Operations 
        public static ResourceUserSetting Create(SwisContext db, ResourceUserSetting entityToCreate)
        {
            // "Orion.Web.ResourceUserSetting" repeats the EntityAttribute name on this class. Both
            // must change together.
            return SwisEntity.Create<ResourceUserSetting>(db, "Orion.Web.ResourceUserSetting", entityToCreate);
        }

        public ResourceUserSetting Create(SwisContext db)
        {
            return SwisEntity.Create<ResourceUserSetting>(db, "Orion.Web.ResourceUserSetting", this);
        }

        public static ResourceUserSetting Read(SwisContext db, String Uri)
        {
            return SwisEntity.Read<ResourceUserSetting>(db, Uri);
        }

        public ResourceUserSetting Read(SwisContext db)
        {
            // Reads by the inherited Uri of this instance. A fresh instance with no Uri set passes
            // that empty value straight to SwisEntity.Read.
            return SwisEntity.Read<ResourceUserSetting>(db, Uri);
        }

        public static void Update(SwisContext db, ResourceUserSetting entityToUpdate, string[] propertySet = null)
        {
            // An omitted propertySet is passed on as null. SwisEntity.Update decides what a null
            // set covers.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ResourceUserSetting entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, ResourceUserSetting[] entitiesToDelete)
        {
            // Sends the whole array in one SwisEntity.BulkDelete call instead of one Delete per
            // element.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    /// <summary>
    /// Orion Website for Orion Sites UserWebView Mapping Table
    /// </summary>
    [EntityAttribute("Orion.Web.UserWebView")]
    public class UserWebView : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        public UserWebView()
        {
            
            // Only two properties exist here. Both keep their names under "dbo.UserWebViews", so
            // "WebViewID" maps to "dbo.UserWebViews.WebViewID".
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>{
            {"AccountID","dbo.UserWebViews.AccountID"},
            {"WebViewID","dbo.UserWebViews.WebViewID"}
            };
        }
         

        private string _AccountID;
        /// <summary>
        /// AccountID is one of two properties marked Key = true. Together with WebViewID it forms
        /// the key, so neither value alone identifies a row.
        /// </summary>
        [PropertyAttribute("AccountID", Key = true)]
        public string AccountID
        {
            get
            {
                return this._AccountID;
            }
            set
            {
                SetValue("AccountID", value);
                _AccountID = value;
            }
        }

        private Nullable<int> _WebViewID;
        /// <summary>
        /// This is the second half of the composite key. It is nullable like the other integer
        /// properties, so an unset key has the value null.
        /// </summary>
        [PropertyAttribute("WebViewID", Key = true)]
        public Nullable<int> WebViewID
        {
            get
            {
                return this._WebViewID;
            }
            set
            {
                SetValue("WebViewID", value);
                _WebViewID = value;
            }
        }

		#region CRUD Operations 
        public static UserWebView Create(SwisContext db, UserWebView entityToCreate)
        {
            // The entity name string must match the EntityAttribute value "Orion.Web.UserWebView".
            return SwisEntity.Create<UserWebView>(db, "Orion.Web.UserWebView", entityToCreate);
        }

        public UserWebView Create(SwisContext db)
        {
            return SwisEntity.Create<UserWebView>(db, "Orion.Web.UserWebView", this);
        }

        public static UserWebView Read(SwisContext db, String Uri)
        {
            return SwisEntity.Read<UserWebView>(db, Uri);
        }

        public UserWebView Read(SwisContext db)
        {
            return SwisEntity.Read<UserWebView>(db, Uri);
        }

        public static void Update(SwisContext db, UserWebView entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, UserWebView entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, UserWebView[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    /// <summary>
    /// Orion Sites views.Web section of the database
    /// </summary>
    [EntityAttribute("Orion.Web.View")]
    public class View : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        public View()
        {
            
            // Two entries rename their properties. "ID" maps to "dbo.WebView.WebViewID" and
            // "ParentID" maps to "dbo.WebView.WebViewParentID". The other eleven keep their own
            // names under "dbo.WebView".
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>{
            {"DefaultTitle","dbo.WebView.DefaultTitle"},
            {"FeatureDependencies","dbo.WebView.FeatureDependencies"},
            {"ID","dbo.WebView.WebViewID"},
            {"Icon","dbo.WebView.Icon"},
            {"IsCustom","dbo.WebView.IsCustom"},
            {"LimitationID","dbo.WebView.LimitationID"},
            {"Name","dbo.WebView.Name"},
            {"OpenInNewWindow","dbo.WebView.OpenInNewWindow"},
            {"ParentID","dbo.WebView.WebViewParentID"},
            {"SortOrder","dbo.WebView.SortOrder"},
            {"TemplateUrl","dbo.WebView.TemplateUrl"},
            {"Type","dbo.WebView.Type"},
            {"Url","dbo.WebView.Url"}
            };
        }
         

        private string _DefaultTitle;
        [PropertyAttribute("DefaultTitle")]
        public string DefaultTitle
        {
            get
            {
                return this._DefaultTitle;
            }
            set
            {
                SetValue("DefaultTitle", value);
                _DefaultTitle = value;
            }
        }

        private string _FeatureDependencies;
        [PropertyAttribute("FeatureDependencies")]
        public string FeatureDependencies
        {
            get
            {
                return this._FeatureDependencies;
            }
            set
            {
                SetValue("FeatureDependencies", value);
                _FeatureDependencies = value;
            }
        }

        private Nullable<int> _ID;
        /// <summary>
        /// ID is the only key property of View, and it maps to the WebViewID column.
        /// </summary>
        [PropertyAttribute("ID", Key = true)]
        public Nullable<int> ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                SetValue("ID", value);
                _ID = value;
            }
        }

        private string _Icon;
        [PropertyAttribute("Icon")]
        public string Icon
        {
            get
            {
                return this._Icon;
            }
            set
            {
                SetValue("Icon", value);
                _Icon = value;
            }
        }

        private Nullable<bool> _IsCustom;
        [PropertyAttribute("IsCustom")]
        public Nullable<bool> IsCustom
        {
            get
            {
                return this._IsCustom;
            }
            set
            {
                SetValue("IsCustom", value);
                _IsCustom = value;
            }
        }

        private Nullable<int> _LimitationID;
        [PropertyAttribute("LimitationID")]
        public Nullable<int> LimitationID
        {
            get
            {
                return this._LimitationID;
            }
            set
            {
                SetValue("LimitationID", value);
                _LimitationID = value;
            }
        }

        private string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                SetValue("Name", value);
                _Name = value;
            }
        }

        private Nullable<bool> _OpenInNewWindow;
        [PropertyAttribute("OpenInNewWindow")]
        public Nullable<bool> OpenInNewWindow
        {
            get
            {
                return this._OpenInNewWindow;
            }
            set
            {
                SetValue("OpenInNewWindow", value);
                _OpenInNewWindow = value;
            }
        }

        /// <summary>
        /// This field is used to create a hierarchy .
        /// 1) To create a group of views, a view that has a Url of "" or null or (#), is specified as a "Parent".
        ///     The ParentIDof this view is set to "-1"
        /// 2) To place a view in the group of views mentioned above, a "child" view is specified.  This view has the ParentID set as the 
        ///     WebViewID of the parent view.
        /// 3) To add a child view of (initially created child view), the ParentID is assigned with the WebViewID of the child
        /// Repeat for multi-level views
        /// END
        /// </summary>
        private Nullable<int> _ParentID;
        [PropertyAttribute("ParentID")]
        public Nullable<int> ParentID
        {
            get
            {
                return this._ParentID;
            }
            set
            {
                // SetValue gets "ParentID", the public name. propertyMapping then turns it into
                // the WebViewParentID column.
                SetValue("ParentID", value);
                _ParentID = value;
            }
        }

        private Nullable<int> _SortOrder;
        [PropertyAttribute("SortOrder")]
        public Nullable<int> SortOrder
        {
            get
            {
                return this._SortOrder;
            }
            set
            {
                SetValue("SortOrder", value);
                _SortOrder = value;
            }
        }

        private string _TemplateUrl;
        [PropertyAttribute("TemplateUrl")]
        public string TemplateUrl
        {
            get
            {
                return this._TemplateUrl;
            }
            set
            {
                SetValue("TemplateUrl", value);
                _TemplateUrl = value;
            }
        }

        private string _Type;
        [PropertyAttribute("Type")]
        public string Type
        {
            get
            {
                return this._Type;
            }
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
            get
            {
                return this._Url;
            }
            set
            {
                SetValue("Url", value);
                _Url = value;
            }
        }

        /// <summary>
        /// Navigation property to the <see cref="Orion.Web.Accounts" /> entity.  NULL or a related record.
        /// </summary>
        [PropertyAttribute("Account", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts Account   {get;set;}


        /// <summary>
        /// Holds the last result of GetAccount for this view as plain objects. It is null before
        /// the first successful load.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Account;
        [PropertyAttribute("AssociatedAccount", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts> AssociatedAccount
        {
            get
            {
                // Converts the cached objects to Accounts. The result comes back as a new list, or
                // as null when the cast result is null.
                var v = CastCollection<Accounts>(_Account);
                return v == null? null : v.ToList();
            }
        }
        /// <summary>
        /// Load the value of <see cref="AssociatedAccount" />
        /// </summary>
        /// <param name="ctx">The context for the data retrieval</param>
        /// <returns>The retrieved data.</returns>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Accounts> GetAccount(SwisContext ctx)
        {
            if (ctx == null) { throw new ArgumentNullException("ctx"); }
            if (String.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }            
            // Keeps the Accounts records whose WebViews navigation has this view's Uri. ToList
            // runs the query before the cache is replaced.
            var target = ctx.Entity<Accounts>().Where(p => p.WebViews.Uri == this.Uri).ToList();
            _Account = CastCollection<object>(target);
            return target;
        }

        /// <summary>
        /// Navigation property to the <see cref="Orion.Web.Resource" /> entity.  NULL or a related record.
        /// </summary>
        [PropertyAttribute("Resources", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.Resource Resources   {get;set;}


        /// <summary>
        /// Holds the last result of GetResources. The property keeps the plural name Resources, and
        /// the cast in AssociatedResources uses Resource.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Resources;
        [PropertyAttribute("AssociatedResources", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.Resource> AssociatedResources
        {
            get
            {
                var v = CastCollection<Resource>(_Resources);
                return v == null? null : v.ToList();
            }
        }
        /// <summary>
        /// Load the value of <see cref="AssociatedResources" />
        /// </summary>
        /// <param name="ctx">The context for the data retrieval</param>
        /// <returns>The retrieved data.</returns>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.Resource> GetResources(SwisContext ctx)
        {
            if (ctx == null) { throw new ArgumentNullException("ctx"); }
            if (String.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }            
            // Keeps the Resource records whose Views navigation has the same Uri as this view. The
            // query runs immediately.
            var target = ctx.Entity<Resource>().Where(p => p.Views.Uri == this.Uri).ToList();
            _Resources = CastCollection<object>(target);
            return target;
        }

        /// <summary>
        /// Navigation property to the <see cref="Orion.Web.ViewGroup" /> entity.  NULL or a related record.
        /// </summary>
        [PropertyAttribute("ViewGroups", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup ViewGroups   {get;set;}


        /// <summary>
        /// Holds the last result of GetViewGroups. It is null until that method returns without
        /// throwing.
        /// </summary>
        private global::System.Collections.Generic.List<object> _ViewGroups;
        [PropertyAttribute("AssociatedViewGroups", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup> AssociatedViewGroups
        {
            get
            {
                var v = CastCollection<ViewGroup>(_ViewGroups);
                return v == null? null : v.ToList();
            }
        }
        /// <summary>
        /// Load the value of <see cref="AssociatedViewGroups" />
        /// </summary>
        /// <param name="ctx">The context for the data retrieval</param>
        /// <returns>The retrieved data.</returns>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.ViewGroup> GetViewGroups(SwisContext ctx)
        {
            if (ctx == null) { throw new ArgumentNullException("ctx"); }
            if (String.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }            
            // Keeps the ViewGroup records whose Views navigation has this view's Uri. Because the
            // list is built before the cache is replaced, a failed query leaves the old cache in
            // place.
            var target = ctx.Entity<ViewGroup>().Where(p => p.Views.Uri == this.Uri).ToList();
            _ViewGroups = CastCollection<object>(target);
            return target;
        }


		#region CRUD Operations 
        public static View Create(SwisContext db, View entityToCreate)
        {
            // "Orion.Web.View" repeats the class's EntityAttribute value. The instance overload
            // passes the same string.
            return SwisEntity.Create<View>(db, "Orion.Web.View", entityToCreate);
        }

        public View Create(SwisContext db)
        {
            return SwisEntity.Create<View>(db, "Orion.Web.View", this);
        }

        public static View Read(SwisContext db, String Uri)
        {
            return SwisEntity.Read<View>(db, Uri);
        }

        public View Read(SwisContext db)
        {
            return SwisEntity.Read<View>(db, Uri);
        }

        public static void Update(SwisContext db, View entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, View entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, View[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    /// <summary>
    /// Orion Sites Specific WebViewGroups
    /// </summary>
    [EntityAttribute("Orion.Web.ViewGroup")]
    public class ViewGroup : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ValteMex.InformationService.Linq.ISwisEntity
    {
        public ViewGroup()
        {
            
            // "ID" maps to "dbo.WebViewGroup.WebViewGroupID". The remaining five entries keep
            // their names under "dbo.WebViewGroup".
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>{
            {"DefaultTitle","dbo.WebViewGroup.DefaultTitle"},
            {"ID","dbo.WebViewGroup.WebViewGroupID"},
            {"Name","dbo.WebViewGroup.Name"},
            {"OrionFeatureName","dbo.WebViewGroup.OrionFeatureName"},
            {"SortOrder","dbo.WebViewGroup.SortOrder"},
            {"Tags","dbo.WebViewGroup.Tags"}
            };
        }
         

        private string _DefaultTitle;
        [PropertyAttribute("DefaultTitle")]
        public string DefaultTitle
        {
            get
            {
                return this._DefaultTitle;
            }
            set
            {
                SetValue("DefaultTitle", value);
                _DefaultTitle = value;
            }
        }

        private Nullable<int> _ID;
        /// <summary>
        /// ID is the only key property of ViewGroup, and it maps to the WebViewGroupID column.
        /// </summary>
        [PropertyAttribute("ID", Key = true)]
        public Nullable<int> ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                SetValue("ID", value);
                _ID = value;
            }
        }

        /// <summary>
        /// View Group Name
        /// </summary>
        private string _Name;
        [PropertyAttribute("Name")]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                SetValue("Name", value);
                _Name = value;
            }
        }

        private string _OrionFeatureName;
        [PropertyAttribute("OrionFeatureName")]
        public string OrionFeatureName
        {
            get
            {
                return this._OrionFeatureName;
            }
            set
            {
                SetValue("OrionFeatureName", value);
                _OrionFeatureName = value;
            }
        }

        private Nullable<int> _SortOrder;
        [PropertyAttribute("SortOrder")]
        public Nullable<int> SortOrder
        {
            get
            {
                return this._SortOrder;
            }
            set
            {
                SetValue("SortOrder", value);
                _SortOrder = value;
            }
        }

        private string _Tags;
        [PropertyAttribute("Tags")]
        public string Tags
        {
            get
            {
                return this._Tags;
            }
            set
            {
                SetValue("Tags", value);
                _Tags = value;
            }
        }

        /// <summary>
        /// Navigation property to the <see cref="Orion.Web.Features" /> entity.  NULL or a related record.
        /// </summary>
        [PropertyAttribute("OrionFeature", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Features OrionFeature   {get;set;}


        /// <summary>
        /// Holds the last GetOrionFeature result as objects. AssociatedOrionFeature reads it back
        /// as Features.
        /// </summary>
        private global::System.Collections.Generic.List<object> _OrionFeature;
        [PropertyAttribute("AssociatedOrionFeature", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Features> AssociatedOrionFeature
        {
            get
            {
                // The cache is cast to Features and copied into a new list, so changes to the
                // returned list do not affect the cache.
                var v = CastCollection<Features>(_OrionFeature);
                return v == null? null : v.ToList();
            }
        }
        /// <summary>
        /// Load the value of <see cref="AssociatedOrionFeature" />
        /// </summary>
        /// <param name="ctx">The context for the data retrieval</param>
        /// <returns>The retrieved data.</returns>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Features> GetOrionFeature(SwisContext ctx)
        {
            if (ctx == null) { throw new ArgumentNullException("ctx"); }
            if (String.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }            
            // Keeps the Features records whose ViewGroup navigation has this group's Uri. An empty
            // Uri never reaches this query because of the check above.
            var target = ctx.Entity<Features>().Where(p => p.ViewGroup.Uri == this.Uri).ToList();
            _OrionFeature = CastCollection<object>(target);
            return target;
        }

        /// <summary>
        /// Navigation property to the <see cref="Orion.Web.View" /> entity.  NULL or a related record.
        /// </summary>
        [PropertyAttribute("Views", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View Views   {get;set;}


        /// <summary>
        /// Holds the last GetViews result. It is null until that method succeeds.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Views;
        [PropertyAttribute("AssociatedViews", NavigationPropertyCollection = true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View> AssociatedViews
        {
            get
            {
                var v = CastCollection<View>(_Views);
                return v == null? null : v.ToList();
            }
        }
        /// <summary>
        /// Load the value of <see cref="AssociatedViews" />
        /// </summary>
        /// <param name="ctx">The context for the data retrieval</param>
        /// <returns>The retrieved data.</returns>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.View> GetViews(SwisContext ctx)
        {
            if (ctx == null) { throw new ArgumentNullException("ctx"); }
            if (String.IsNullOrEmpty(this.Uri)) { throw new ArgumentNullException("Uri"); }            
            // This is the reverse of View.GetViewGroups. It keeps the View records whose
            // ViewGroups navigation has this group's Uri.
            var target = ctx.Entity<View>().Where(p => p.ViewGroups.Uri == this.Uri).ToList();
            _Views = CastCollection<object>(target);
            return target;
        }


		#region CRUD Operations 
        public static ViewGroup Create(SwisContext db, ViewGroup entityToCreate)
        {
            // The entity name string must stay equal to the EntityAttribute value
            // "Orion.Web.ViewGroup".
            return SwisEntity.Create<ViewGroup>(db, "Orion.Web.ViewGroup", entityToCreate);
        }

        public ViewGroup Create(SwisContext db)
        {
            return SwisEntity.Create<ViewGroup>(db, "Orion.Web.ViewGroup", this);
        }

        public static ViewGroup Read(SwisContext db, String Uri)
        {
            // Static read by an explicit URI. It needs no existing instance, unlike the overload
            // below, which uses this object's Uri.
            return SwisEntity.Read<ViewGroup>(db, Uri);
        }

        public ViewGroup Read(SwisContext db)
        {
            return SwisEntity.Read<ViewGroup>(db, Uri);
        }

        public static void Update(SwisContext db, ViewGroup entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Sends this instance to SwisEntity.Update. An omitted propertySet is passed on as
            // null.
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ViewGroup entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, ViewGroup[] entitiesToDelete)
        {
            // The array is passed unchanged to SwisEntity.BulkDelete, and no per-item Delete is
            // made here.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}

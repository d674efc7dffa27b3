/*
 * Maps a menu item row to a typed object whose eight scalar properties map to dbo.MenuItems
 * columns, and links it to menu bars. GetMenuBars fetches the MenuBars whose MenuItem navigation
 * points at this instance's Uri, stores them in _MenuBars and returns them. AssociatedMenuBars
 * copies that stored list into a new typed list on each read. This mirrors MenuBars.GetMenuItem,
 * which filters in the other direction. Create, Read, Update and Delete forward to SwisEntity.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    
    
    /// <summary>
    /// GUID is the only key. MenuItemID is not a key here, although in MenuBars it is part of a
    /// two-part key.
    /// </summary>
    [EntityAttribute("Orion.Web.MenuItems")]
    public class MenuItems : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        
        private string _Description;
        
        /// <summary>
        /// Feature is mapped to a column here but has no counterpart in MenuItemChanges.
        /// </summary>
        private string _Feature;
        
        private Nullable<Guid> _GUID;
        
        private string _Link;
        
        private Nullable<int> _MenuItemID;
        
        private Nullable<char> _NewWindow;
        
        private Nullable<char> _System;
        
        private string _Title;
        
        /// <summary>
        /// Holds the last GetMenuBars result as objects. In this class only GetMenuBars assigns it,
        /// so it stays null until then.
        /// </summary>
        private List<object> _MenuBars;
        
        public MenuItems()
        {
            // Every scalar property gets a column named after itself, for example Title to
            // dbo.MenuItems.Title. MenuBars and AssociatedMenuBars have no entry.
            this.propertyMapping = new Dictionary<string, string>
                {
                                    { "Description", "dbo.MenuItems.Description" }, 
                { "Feature", "dbo.MenuItems.Feature" }, 
                { "GUID", "dbo.MenuItems.GUID" }, 
                { "Link", "dbo.MenuItems.Link" }, 
                { "MenuItemID", "dbo.MenuItems.MenuItemID" }, 
                { "NewWindow", "dbo.MenuItems.NewWindow" }, 
                { "System", "dbo.MenuItems.System" }, 
                { "Title", "dbo.MenuItems.Title" }
                };
        }
        
        [PropertyAttribute("Description")]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                this.SetValue("Description", value);
                this._Description = value;
            }
        }
        
        [PropertyAttribute("Feature")]
        public string Feature
        {
            get
            {
                return this._Feature;
            }
            set
            {
                this.SetValue("Feature", value);
                this._Feature = value;
            }
        }
        
        /// <summary>
        /// Being nullable, the key is unset on a new instance until GUID is assigned.
        /// </summary>
        [PropertyAttribute("GUID", Key=true)]
        public Nullable<Guid> GUID
        {
            get
            {
                return this._GUID;
            }
            set
            {
                this.SetValue("GUID", value);
                this._GUID = value;
            }
        }
        
        [PropertyAttribute("Link")]
        public string Link
        {
            get
            {
                return this._Link;
            }
            set
            {
                this.SetValue("Link", value);
                this._Link = value;
            }
        }
        
        [PropertyAttribute("MenuItemID")]
        public Nullable<int> MenuItemID
        {
            get
            {
                return this._MenuItemID;
            }
            set
            {
                this.SetValue("MenuItemID", value);
                this._MenuItemID = value;
            }
        }
        
        [PropertyAttribute("NewWindow")]
        public Nullable<char> NewWindow
        {
            get
            {
                return this._NewWindow;
            }
            set
            {
                // The value is stored as a single nullable char, not a bool.
                this.SetValue("NewWindow", value);
                this._NewWindow = value;
            }
        }
        
        /// <summary>
        /// Inside this class the simple name System means this property, which is why framework
        /// types need the global::System prefix.
        /// </summary>
        [PropertyAttribute("System")]
        public Nullable<char> System
        {
            get
            {
                return this._System;
            }
            set
            {
                this.SetValue("System", value);
                this._System = value;
            }
        }
        
        [PropertyAttribute("Title")]
        public string Title
        {
            get
            {
                return this._Title;
            }
            set
            {
                this.SetValue("Title", value);
                this._Title = value;
            }
        }
        
        /// <summary>
        /// This is a plain auto-property, so assigning it bypasses SetValue. GetMenuBars filters on
        /// this navigation from the MenuBars side through MenuBars.MenuItem.
        /// </summary>
        [PropertyAttribute("MenuBars", NavigationProperty=true)]
        public MenuBars MenuBars { get; set; }

        [PropertyAttribute("AssociatedMenuBars", NavigationPropertyCollection=true)]
        public List<MenuBars> AssociatedMenuBars
        {
            get
            {
                var results = CastCollection< MenuBars >(this._MenuBars);
                if (results != null)
                {
                    // ToList copies the cache into a new list on each access, so edits to the
                    // result do not reach _MenuBars.
                    return results.ToList();
                }
                return null;
            }
        }
        
        public List<MenuBars > GetMenuBars(SwisContext ctx)
        {
            // Throws ArgumentNullException first for a null ctx, then for a null or empty Uri, so
            // no query is built without both.
            if ((ctx == null))
            {
                throw new ArgumentNullException("ctx");
            }
            if ((string.IsNullOrEmpty(this.Uri) == true))
            {
                throw new ArgumentNullException("Uri");
            }
            // ToList executes at once, so the lambda reads this.Uri now and the list is complete
            // when it is cached.
            var results = ctx.Entity< MenuBars >().Where(p => (p.MenuItem.Uri == this.Uri)).ToList();
            // The same items are stored as objects for AssociatedMenuBars and returned here typed.
            // A later call replaces the cache.
            this._MenuBars = CastCollection< object >(results);
            return results;
        }
        
		
		
		/// Methods

	    public static MenuItems Create(SwisContext db, MenuItems entityToCreate)
		{
			// Uses the same entity name as EntityAttribute. Keep the two strings in step.
			return SwisEntity.Create<MenuItems>(db, "Orion.Web.MenuItems", entityToCreate);
		}
		/// <summary>
		/// Create this entity
		/// </summary>
		public MenuItems Create(SwisContext db)
		{
			return SwisEntity.Create<MenuItems>(db, "Orion.Web.MenuItems", this);
		}
		public static MenuItems Read(SwisContext db, string Uri)
		{
			// The Uri parameter hides the inherited property, so this reads the URI the caller
			// supplies.
			return SwisEntity.Read<MenuItems>(db, Uri);
		}
		/// <summary>
		/// Read this entity
		/// </summary>
		public MenuItems Read(SwisContext db)
		{
			// Relies on this instance's Uri already being set.
			return SwisEntity.Read<MenuItems>(db, Uri);
		}
		public static void Update(SwisContext db, MenuItems entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Updates this entity
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// The propertySet argument, including the null default, is forwarded untouched.
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, MenuItems entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, MenuItems[] entitiesToDelete)
		{
			// Forwards the whole array in a single call rather than deleting the items one by one
			// here.
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		/// <summary>
		/// Deletes this entity
		/// </summary>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}

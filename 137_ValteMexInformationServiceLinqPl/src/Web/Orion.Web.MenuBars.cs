/*
 * Maps a menu bar row to a typed object whose three scalar properties map to dbo.MenuBars columns,
 * and links it to menu items. GetMenuItem queries the MenuItems whose MenuBars navigation points
 * at this instance's Uri, caches the list in _MenuItem and returns it. AssociatedMenuItem then
 * copies that cache into a new typed list on each read, so it reflects the query only after
 * GetMenuItem has run. The CRUD methods forward directly to SwisEntity.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    
    
    [EntityAttribute("Orion.Web.MenuBars")]
    public class MenuBars : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        
        private Nullable<int> _MenuItemID;
        
        private string _MenuName;
        
        private Nullable<int> _Position;
        
        /// <summary>
        /// Holds the last GetMenuItem result as objects. Within this class only GetMenuItem assigns
        /// it, so it stays null until that call.
        /// </summary>
        private List<object> _MenuItem;
        
        public MenuBars()
        {
            // Maps each property name to its table column, for example Position to
            // dbo.MenuBars.Position. The navigation properties have no entry.
            this.propertyMapping = new Dictionary<string, string>
                {
                                    { "MenuItemID", "dbo.MenuBars.MenuItemID" }, 
                { "MenuName", "dbo.MenuBars.MenuName" }, 
                { "Position", "dbo.MenuBars.Position" }
                };
        }
        
        /// <summary>
        /// Together with MenuName this forms a two-part key. Two bars with the same MenuItemID but
        /// different MenuName values are distinct.
        /// </summary>
        [PropertyAttribute("MenuItemID", Key=true)]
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
        
        [PropertyAttribute("MenuName", Key=true)]
        public string MenuName
        {
            get
            {
                return this._MenuName;
            }
            set
            {
                this.SetValue("MenuName", value);
                this._MenuName = value;
            }
        }
        
        [PropertyAttribute("Position")]
        public Nullable<int> Position
        {
            get
            {
                return this._Position;
            }
            set
            {
                this.SetValue("Position", value);
                this._Position = value;
            }
        }
        
        /// <summary>
        /// This is a plain auto-property, so setting it does not call SetValue, unlike the scalar
        /// properties.
        /// </summary>
        [PropertyAttribute("MenuItem", NavigationProperty=true)]
        public MenuItems MenuItem { get; set; }

        [PropertyAttribute("AssociatedMenuItem", NavigationPropertyCollection=true)]
        public List<MenuItems> AssociatedMenuItem
        {
            get
            {
                var results = CastCollection< MenuItems >(this._MenuItem);
                if (results != null)
                {
                    // ToList builds a new list on every read, so adding to or removing from the
                    // result does not change _MenuItem.
                    return results.ToList();
                }
                return null;
            }
        }
        
        /// <summary>
        /// Throws ArgumentNullException for a null ctx and for a null or empty Uri, in that order,
        /// before any query is built.
        /// </summary>
        public List<MenuItems > GetMenuItem(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new ArgumentNullException("ctx");
            }
            if ((string.IsNullOrEmpty(this.Uri) == true))
            {
                throw new ArgumentNullException("Uri");
            }
            // ToList runs the query immediately, so the filter compares against this.Uri as it is
            // at this call. The filter goes through MenuItems.MenuBars, the reverse of
            // MenuItems.GetMenuBars.
            var results = ctx.Entity< MenuItems >().Where(p => (p.MenuBars.Uri == this.Uri)).ToList();
            // The fetched list is cached as objects and returned typed, so the cache is a
            // snapshot, not a live query.
            this._MenuItem = CastCollection< object >(results);
            return results;
        }

		/// Methods

	    public static MenuBars Create(SwisContext db, MenuBars entityToCreate)
		{
			return SwisEntity.Create<MenuBars>(db, "Orion.Web.MenuBars", entityToCreate);
		}
		/// <summary>
		/// Create this entity
		/// </summary>
		public MenuBars Create(SwisContext db)
		{
			return SwisEntity.Create<MenuBars>(db, "Orion.Web.MenuBars", this);
		}
		public static MenuBars Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<MenuBars>(db, Uri);
		}
		/// <summary>
		/// Read this entity
		/// </summary>
		public MenuBars Read(SwisContext db)
		{
			// Reads using this instance's own Uri, which must be set.
			return SwisEntity.Read<MenuBars>(db, Uri);
		}
		public static void Update(SwisContext db, MenuBars entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Updates this entity
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// The propertySet argument is passed through as given, including null.
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, MenuBars entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, MenuBars[] entitiesToDelete)
		{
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

/*
 * Typed holder for a menu item change record with eight scalar properties. Each setter calls the
 * inherited SetValue before it updates its field. The usual static and instance CRUD wrappers
 * forward to SwisEntity. There are no navigation properties, and the column mapping starts empty.
 * GUID is the only key.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    using global::System;
    using global::System.Collections.Generic;
    
    
    /// <summary>
    /// Only GUID is a key here. MenuItemID is an ordinary property, whereas in MenuBarChanges it is
    /// part of the key.
    /// </summary>
    [EntityAttribute("Orion.Web.MenuItemChanges")]
    public class MenuItemChanges : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        
        private string _Description;
        
        /// <summary>
        /// Because this is nullable, a new instance has no key value until GUID is assigned.
        /// </summary>
        private Nullable<Guid> _GUID;
        
        private Nullable<bool> _IsAvailable;
        
        private string _Link;
        
        private Nullable<int> _MenuItemID;
        
        /// <summary>
        /// NewWindow and System each hold a single nullable char, not a bool. Nothing in this class
        /// limits which characters may be stored.
        /// </summary>
        private Nullable<char> _NewWindow;
        
        private Nullable<char> _System;
        
        private string _Title;
        
        public MenuItemChanges()
        {
            // Left empty, so none of the eight properties is given a column name here.
            this.propertyMapping = new Dictionary<string, string>();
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
        
        [PropertyAttribute("GUID", Key=true)]
        public Nullable<Guid> GUID
        {
            get
            {
                return this._GUID;
            }
            set
            {
                // Setting GUID goes through SetValue like the other properties, even though GUID
                // is the key.
                this.SetValue("GUID", value);
                this._GUID = value;
            }
        }
        
        [PropertyAttribute("IsAvailable")]
        public Nullable<bool> IsAvailable
        {
            get
            {
                return this._IsAvailable;
            }
            set
            {
                this.SetValue("IsAvailable", value);
                this._IsAvailable = value;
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
                this.SetValue("NewWindow", value);
                this._NewWindow = value;
            }
        }
        
        /// <summary>
        /// Inside this class the simple name System refers to this property, so any framework type
        /// used here must be written as global::System, as the usings already are.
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

		/// Methods

	    public static MenuItemChanges Create(SwisContext db, MenuItemChanges entityToCreate)
		{
			// Passes the same entity name as EntityAttribute. The two strings are separate, so
			// renaming requires changing both.
			return SwisEntity.Create<MenuItemChanges>(db, "Orion.Web.MenuItemChanges", entityToCreate);
		}
		/// <summary>
		/// Create this entity
		/// </summary>
		public MenuItemChanges Create(SwisContext db)
		{
			return SwisEntity.Create<MenuItemChanges>(db, "Orion.Web.MenuItemChanges", this);
		}
		/// <summary>
		/// The parameter named Uri hides the inherited property, so the caller's value is used.
		/// </summary>
		public static MenuItemChanges Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<MenuItemChanges>(db, Uri);
		}
		/// <summary>
		/// Read this entity
		/// </summary>
		public MenuItemChanges Read(SwisContext db)
		{
			// Uses the inherited Uri of this instance, which must already be set.
			return SwisEntity.Read<MenuItemChanges>(db, Uri);
		}
		public static void Update(SwisContext db, MenuItemChanges entityToUpdate, string[] propertySet = null)
		{
			// A null propertySet, the default, is forwarded unchanged to SwisEntity.Update.
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Updates this entity
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, MenuItemChanges entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, MenuItemChanges[] entitiesToDelete)
		{
			// The array is forwarded as given. An empty or null array is handled, or rejected, by
			// SwisEntity.BulkDelete.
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

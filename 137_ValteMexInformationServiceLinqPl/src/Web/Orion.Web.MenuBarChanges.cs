/*
 * Maps one menu bar change record to a typed object and passes create, read, update and delete on
 * to SwisEntity. Each property setter calls the inherited SetValue with the property's name before
 * it stores the value in its backing field. The static and instance CRUD methods differ only in
 * whether the entity is passed in or is this. The class has no navigation properties and no column
 * mapping.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web
{
    using global::System;
    using global::System.Collections.Generic;
    
    
    /// <summary>
    /// MenuItemID and MenuName both carry Key=true, so an instance is identified by the pair and
    /// not by either value alone.
    /// </summary>
    [EntityAttribute("Orion.Web.MenuBarChanges")]
    public class MenuBarChanges : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        
        private Nullable<bool> _IsAvailable;
        
        private Nullable<int> _MenuItemID;
        
        private string _MenuName;
        
        private Nullable<int> _Position;
        
        public MenuBarChanges()
        {
            // The mapping starts empty. Unlike MenuBars, no property here is given a table column
            // name.
            this.propertyMapping = new Dictionary<string, string>();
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
                // SetValue runs before the field changes, so any code it triggers still sees the
                // old value through the getter.
                this.SetValue("IsAvailable", value);
                this._IsAvailable = value;
            }
        }
        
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

		/// Methods

	    public static MenuBarChanges Create(SwisContext db, MenuBarChanges entityToCreate)
		{
			// Passes the same entity name as EntityAttribute. The two strings are written
			// separately, so renaming the entity means changing both.
			return SwisEntity.Create<MenuBarChanges>(db, "Orion.Web.MenuBarChanges", entityToCreate);
		}
		/// <summary>
		/// Create this entity
		/// </summary>
		public MenuBarChanges Create(SwisContext db)
		{
			return SwisEntity.Create<MenuBarChanges>(db, "Orion.Web.MenuBarChanges", this);
		}
		/// <summary>
		/// The Uri parameter hides the inherited Uri property, so this overload reads whatever URI
		/// the caller supplies.
		/// </summary>
		public static MenuBarChanges Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<MenuBarChanges>(db, Uri);
		}
		/// <summary>
		/// Read this entity
		/// </summary>
		public MenuBarChanges Read(SwisContext db)
		{
			// Uses the inherited Uri of this instance, so Uri must already be set on it before
			// this is called.
			return SwisEntity.Read<MenuBarChanges>(db, Uri);
		}
		/// <summary>
		/// A null propertySet, the default, is passed through unchanged. What null means is decided
		/// by SwisEntity.Update.
		/// </summary>
		public static void Update(SwisContext db, MenuBarChanges entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		/// <summary>
		/// Updates this entity
		/// </summary>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, MenuBarChanges entityToDelete)
		{
			// Deletes only the one entity passed in. Use BulkDelete for several entities.
			SwisEntity.Delete(db, entityToDelete);
		}
		public static void BulkDelete(SwisContext db, MenuBarChanges[] entitiesToDelete)
		{
			// The array is used as object[] through array covariance, without copying it. Storing
			// a non-MenuBarChanges item through that object[] would throw ArrayTypeMismatchException.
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

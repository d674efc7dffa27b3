/*
 * Defines the entity type whose name string is "Orion.Web.LegacyModules.MenuBarChanges". It reuses
 * the shape of the shared Orion.Web.MenuBarChanges base class. The constructor points the four
 * inherited property names at qualified names under this entity. The CRUD members are thin
 * wrappers that hand the context, this entity name string and the instance or URI to the static
 * SwisEntity helpers. Static and instance overloads end in the same helper call. The instance
 * forms pass `this`, or this object's own Uri, instead of a parameter.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
 

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.LegacyModules
{
    /// <summary>
    /// Orion Web MenuBar changes
    /// </summary>
    [EntityAttribute("Orion.Web.LegacyModules.MenuBarChanges")]
    public class MenuBarChanges : ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.MenuBarChanges, ValteMex.InformationService.Linq.ISwisEntity
    {
        /// <summary>
        /// Replaces the propertyMapping set up by the base class. Each of IsAvailable, MenuItemID,
        /// MenuName and Position then resolves under this entity's name instead of the base one.
        /// For example, "Position" maps to "Orion.Web.LegacyModules.MenuBarChanges.Position".
        /// </summary>
        public MenuBarChanges()
        {
            
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>{
            {"IsAvailable","Orion.Web.LegacyModules.MenuBarChanges.IsAvailable"},
            {"MenuItemID","Orion.Web.LegacyModules.MenuBarChanges.MenuItemID"},
            {"MenuName","Orion.Web.LegacyModules.MenuBarChanges.MenuName"},
            {"Position","Orion.Web.LegacyModules.MenuBarChanges.Position"}
            };
        }
         

		#region CRUD Operations 
        /// <summary>
        /// The entity name string passed here repeats the EntityAttribute value. Keep the two
        /// identical if either is renamed.
        /// </summary>
        public static MenuBarChanges Create(SwisContext db, MenuBarChanges entityToCreate)
        {
            return SwisEntity.Create<MenuBarChanges>(db, "Orion.Web.LegacyModules.MenuBarChanges", entityToCreate);
        }

        public MenuBarChanges Create(SwisContext db)
        {
            return SwisEntity.Create<MenuBarChanges>(db, "Orion.Web.LegacyModules.MenuBarChanges", this);
        }

        public static MenuBarChanges Read(SwisContext db, String Uri)
        {
            return SwisEntity.Read<MenuBarChanges>(db, Uri);
        }

        /// <summary>
        /// Looks the record up again by this instance's inherited Uri. The result is a separate
        /// object, and this instance is left unchanged.
        /// </summary>
        public MenuBarChanges Read(SwisContext db)
        {
            return SwisEntity.Read<MenuBarChanges>(db, Uri);
        }

        public static void Update(SwisContext db, MenuBarChanges entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, MenuBarChanges entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, MenuBarChanges[] entitiesToDelete)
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

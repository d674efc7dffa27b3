/*
 * Defines the entity type whose name string is "Orion.Web.OLM.MenuBarChanges". It has the same
 * layout as the LegacyModules variant and reuses the shared Orion.Web.MenuBarChanges base class.
 * The constructor remaps the four inherited property names to qualified names under this entity.
 * Every CRUD member forwards to a static SwisEntity helper, passing the context, this entity name
 * string and either a supplied object or `this`.
 */
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
 

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.OLM
{
    /// <summary>
    /// Orion Web OLM MenuBar changes
    /// </summary>
    [EntityAttribute("Orion.Web.OLM.MenuBarChanges")]
    public class MenuBarChanges : ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.MenuBarChanges, ValteMex.InformationService.Linq.ISwisEntity
    {
        /// <summary>
        /// Overwrites the base class's propertyMapping with four entries. For example, "MenuItemID"
        /// now resolves to "Orion.Web.OLM.MenuBarChanges.MenuItemID".
        /// </summary>
        public MenuBarChanges()
        {
            
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>{
            {"IsAvailable","Orion.Web.OLM.MenuBarChanges.IsAvailable"},
            {"MenuItemID","Orion.Web.OLM.MenuBarChanges.MenuItemID"},
            {"MenuName","Orion.Web.OLM.MenuBarChanges.MenuName"},
            {"Position","Orion.Web.OLM.MenuBarChanges.Position"}
            };
        }
         

		#region CRUD Operations 
        public static MenuBarChanges Create(SwisContext db, MenuBarChanges entityToCreate)
        {
            return SwisEntity.Create<MenuBarChanges>(db, "Orion.Web.OLM.MenuBarChanges", entityToCreate);
        }

        /// <summary>
        /// Passes the current instance as the entity to create and returns whatever
        /// SwisEntity.Create produces. The object returned may differ from this one.
        /// </summary>
        public MenuBarChanges Create(SwisContext db)
        {
            return SwisEntity.Create<MenuBarChanges>(db, "Orion.Web.OLM.MenuBarChanges", this);
        }

        public static MenuBarChanges Read(SwisContext db, String Uri)
        {
            return SwisEntity.Read<MenuBarChanges>(db, Uri);
        }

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
        
        /// <summary>
        /// The whole array goes to SwisEntity.BulkDelete in a single call, rather than to one
        /// Delete call per element.
        /// </summary>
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

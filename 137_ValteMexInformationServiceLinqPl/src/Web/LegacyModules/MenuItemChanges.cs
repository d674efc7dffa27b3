using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.LegacyModules
{
    /// <summary>
    /// This class represents Orion.Web.LegacyModules.MenuItemChanges entity.
    /// </summary>
    [EntityAttribute("Orion.Web.LegacyModules.MenuItemChanges")]
    public class MenuItemChanges: global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Web.MenuItemChanges, ISwisEntity
    {
        
        public MenuItemChanges()
        {
            // The map ties each property name to a column path under
            // Orion.Web.LegacyModules.MenuItemChanges. Keys must match the property names declared
            // on the base class exactly, or that property gets no column.
            propertyMapping = new Dictionary<string, string>() {{"Description","Orion.Web.LegacyModules.MenuItemChanges.Description"},{"GUID","Orion.Web.LegacyModules.MenuItemChanges.GUID"},{"IsAvailable","Orion.Web.LegacyModules.MenuItemChanges.IsAvailable"},{"Link","Orion.Web.LegacyModules.MenuItemChanges.Link"},{"MenuItemID","Orion.Web.LegacyModules.MenuItemChanges.MenuItemID"},{"NewWindow","Orion.Web.LegacyModules.MenuItemChanges.NewWindow"},{"System","Orion.Web.LegacyModules.MenuItemChanges.System"},{"Title","Orion.Web.LegacyModules.MenuItemChanges.Title"}};
        }
        
        /// <summary>
        /// Creates a new Orion.Web.LegacyModules.MenuItemChanges entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToCreate">Instance of Orion.Web.LegacyModules.MenuItemChanges entity to be created.</param>
        public static MenuItemChanges Create(SwisContext db, MenuItemChanges entityToCreate)
        {
            // The entity type name is passed as a literal string, so a rename of the class does
            // not change which entity the service creates.
            return SwisEntity.Create<MenuItemChanges>(db, "Orion.Web.LegacyModules.MenuItemChanges", entityToCreate);
        }
        
        /// <summary>
        /// Creates a new Orion.Web.LegacyModules.MenuItemChanges entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public MenuItemChanges Create(SwisContext db)
        {
            // Sends this instance as the template and returns a separate object, so the caller
            // must use the return value to see what the service produced.
            return SwisEntity.Create<MenuItemChanges>(db, "Orion.Web.LegacyModules.MenuItemChanges", this);
        }
        
        /// <summary>
        /// Reads unique Orion.Web.LegacyModules.MenuItemChanges entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="Uri">URI of entity.</param>
        public static MenuItemChanges Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<MenuItemChanges>(db, Uri);
        }
        
        /// <summary>
        /// Reads unique Orion.Web.LegacyModules.MenuItemChanges entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public MenuItemChanges Read(SwisContext db)
        {
            // Reads by this.Uri, which is only set on an entity that came from the service. A
            // locally built instance has no Uri to look up.
            return SwisEntity.Read<MenuItemChanges>(db, this.Uri);
        }
        /// <summary>
        /// Updates Orion.Web.LegacyModules.MenuItemChanges entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToUpdate">Instance of entity to be updated.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public static void Update(SwisContext db, MenuItemChanges entityToUpdate, string[] propertySet = null)
        {
            // A null propertySet sends every property. Passing a short list limits the write to
            // those names, which must match keys in propertyMapping.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        
        /// <summary>
        /// Updates current instance of Orion.Web.LegacyModules.MenuItemChanges entity with specified properties.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="propertySet">Array of property names which describes which propertes in target entiy will be updated. If propertySet isn't set or null value, all properties will be applied.</param>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }
        /// <summary>
        /// Delete Orion.Web.LegacyModules.MenuItemChanges entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entityToDelete">Orion.Web.LegacyModules.MenuItemChanges entity to be deleted.</param>
        public static void Delete(SwisContext db, MenuItemChanges entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        
        /// <summary>
        /// Delete array of Orion.Web.LegacyModules.MenuItemChanges entities.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        /// <param name="entitiesToDelete">Orion.Web.LegacyModules.MenuItemChanges entities to be deleted.</param>
        public static void BulkDelete(SwisContext db, MenuItemChanges[] entitiesToDelete)
        {
            // Passes the whole array in one call. What happens on an empty array or one with
            // duplicate entries depends on SwisEntity.BulkDelete.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        
        /// <summary>
        /// Delete current instance of Orion.Web.LegacyModules.MenuItemChanges entity.
        /// </summary> 
        /// <param name="db">Instance of SwisContext class.</param>
        public void Delete(SwisContext db)
        {
            // Deletes by this instance's identity, so the instance must come from a read or
            // create, not be built by hand.
            SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Gives the System.CustomPropertiesEntity entity a typed class with no properties of its own, so
 * everything it carries comes from ExtensionEntity and Entity. Its members only forward create,
 * read, update and delete calls to SwisEntity, and creation names System.CustomPropertiesEntity.
 */
namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	[EntityAttribute("System.CustomPropertiesEntity")]
    public class CustomPropertiesEntity : ExtensionEntity, ISwisEntity
    {

		public CustomPropertiesEntity()
		{
            // Replaces the mapping set by the ExtensionEntity and Entity constructors, which run
            // first, with another empty dictionary.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
            };
		}

        #region Static CRUD methods

        public static CustomPropertiesEntity Create(SwisContext db, CustomPropertiesEntity entityToCreate)
        {
			return SwisEntity.Create<CustomPropertiesEntity>(db, "System.CustomPropertiesEntity", entityToCreate);
        }

        public CustomPropertiesEntity Create(SwisContext db)
        {
			return SwisEntity.Create<CustomPropertiesEntity>(db, "System.CustomPropertiesEntity", this);
        }

        public static CustomPropertiesEntity Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<CustomPropertiesEntity>(db, Uri);
        }

        /// <summary>
        /// The instance overloads pass this, and Read passes this instance's inherited Uri; the
        /// static overloads take the entity or the URI explicitly.
        /// </summary>
        public CustomPropertiesEntity Read(SwisContext db)
        {
            return SwisEntity.Read<CustomPropertiesEntity>(db, Uri);
        }

        public static void Update(SwisContext db, CustomPropertiesEntity entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, CustomPropertiesEntity entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		public static void BulkDelete(SwisContext db, CustomPropertiesEntity[] entitiesToDelete)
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

/*
 * Defines the System.ExtensionEntity entity as an Entity subclass with no properties of its own,
 * and it is the direct base of CustomPropertiesEntity. Its members forward CRUD calls to
 * SwisEntity and name System.ExtensionEntity for creation.
 */
namespace ValteMex.InformationService.Linq.Plugins.Core.System
{    
	[EntityAttribute("System.ExtensionEntity")]
    public class ExtensionEntity : Entity, ISwisEntity
    {

		public ExtensionEntity()
		{
            // Sets an empty mapping again after the Entity constructor has run; the
            // CustomPropertiesEntity constructor later replaces it in turn.
            propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>
            {
            };
		}

        #region Static CRUD methods

        public static ExtensionEntity Create(SwisContext db, ExtensionEntity entityToCreate)
        {
			return SwisEntity.Create<ExtensionEntity>(db, "System.ExtensionEntity", entityToCreate);
        }

        /// <summary>
        /// The instance overloads pass this, so the object created, read, updated or deleted is the
        /// one the method is called on.
        /// </summary>
        public ExtensionEntity Create(SwisContext db)
        {
			return SwisEntity.Create<ExtensionEntity>(db, "System.ExtensionEntity", this);
        }

        public static ExtensionEntity Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ExtensionEntity>(db, Uri);
        }

        public ExtensionEntity Read(SwisContext db)
        {
            return SwisEntity.Read<ExtensionEntity>(db, Uri);
        }

        public static void Update(SwisContext db, ExtensionEntity entityToUpdate, string[] propertySet = null)
        {
			SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
			SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, ExtensionEntity entityToDelete)
        {
           SwisEntity.Delete(db, entityToDelete);
        }


		public static void BulkDelete(SwisContext db, ExtensionEntity[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
		
        /// <summary>
        /// Deletes the instance it is called on, the same as calling the static Delete with this.
        /// </summary>
        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion        
    }

}

/*
 * Binds the "System.NullEntity" entity type to a class with no properties of its own, so its
 * instances carry only what Entity provides. Create and Read forward to the generic base methods
 * with NullEntity as the type argument. The instance Update and Delete forward this to the static
 * overloads in the same class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    [EntityAttribute("System.NullEntity")]
    public class NullEntity : Entity, ISwisEntity
    {

        public NullEntity()
        {
            // An empty map, because the class declares no properties to map; it replaces whatever
            // the Entity constructor set.
            propertyMapping = new Dictionary<String, String>();
        }
        #region Static CRUD operations
        public static NullEntity Create(SwisContext db, NullEntity entityToCreate)
        {
            // Since the class has no properties of its own, the object passed to Create
            // contributes only what it inherits from Entity.
            return Create<NullEntity>(db, "System.NullEntity", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public NullEntity Create(SwisContext db)
        {
            return Create<NullEntity>(db, "System.NullEntity", this);
        }
        #endregion

        #region Static CRUD operations
        public static NullEntity Read(SwisContext db, string Uri)
        {
            // The parameter named Uri hides the inherited member, so the caller's string is used.
            return Read<NullEntity>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public NullEntity Read(SwisContext db)
        {
            // Reads by this instance's inherited Uri.
            return Read<NullEntity>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, NullEntity entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Resolves to the static Update of this class, with this as the entity.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, NullEntity entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, NullEntity[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            // Resolves to the static Delete of this class.
            Delete(db, this);
        }
        #endregion
    }
}

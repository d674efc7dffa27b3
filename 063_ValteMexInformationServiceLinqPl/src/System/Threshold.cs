/*
 * Maps the "System.Threshold" entity type to a class with one property, Scope, typed as
 * System.Uri; TwoLevelTheshold and ThreeLevelTheshold derive from it. Its setter calls SetValue
 * before storing the value. Create and Read wrap the generic base methods. The instance Update and
 * Delete pass this to the static overloads in the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    [EntityAttribute("System.Threshold")]
    public class Threshold : Entity, ISwisEntity
    {
		/// <summary>
		/// Here Uri names the System.Uri type. The string parameter named Uri in the static Read
		/// and the inherited Uri member used by the instance Read are separate things.
		/// </summary>
		private Uri _Scope;

        public Threshold()
        {
            // TwoLevelTheshold and ThreeLevelTheshold each replace this map in their own
            // constructors, which run after this one.
            propertyMapping = new Dictionary<String, String>();
        }
        #region Properties
        [PropertyAttribute("Scope")]
        public Uri Scope {
            get { return _Scope; }
            // Scope is a Uri object, so a malformed address fails when the caller builds the Uri,
            // before this setter runs.
            set { SetValue("Scope", value); _Scope = value; }
        }
        #endregion

        #region Static CRUD operations
        public static Threshold Create(SwisContext db, Threshold entityToCreate)
        {
            // Uses the literal System.Threshold; the subclasses pass their own names instead.
            return Create<Threshold>(db, "System.Threshold", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public Threshold Create(SwisContext db)
        {
            return Create<Threshold>(db, "System.Threshold", this);
        }
        #endregion

        #region Static CRUD operations
        public static Threshold Read(SwisContext db, string Uri)
        {
            return Read<Threshold>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public Threshold Read(SwisContext db)
        {
            // Reads by the inherited string Uri member, not by Scope.
            return Read<Threshold>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, Threshold entityToUpdate, string[] propertySet = null)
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
        public static void Delete(SwisContext db, Threshold entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, Threshold[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            Delete(db, this);
        }
        #endregion
    }
}

/*
 * Defines the "System.NativeFeature" entity as a subclass of Feature with one property, Name,
 * which is marked as key and whose setter records the change through SetValue before storing it.
 * The static and instance Create and Read wrap the generic base methods with this type. The
 * instance Update and Delete pass this to the static overloads declared alongside them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    [EntityAttribute("System.NativeFeature")]
    public class NativeFeature : Feature, ISwisEntity
    {
		private string _Name;

        public NativeFeature()
        {
            // Runs after the Feature constructor, so this map replaces any propertyMapping that
            // Feature assigned. It pairs the short name Name with its qualified form,
            // System.NativeFeature.Name. Because a collection initializer calls Add, a repeated
            // key here would throw during construction.
            propertyMapping = new Dictionary<String, String>()
                              {
                                  {"Name", "System.NativeFeature.Name"},
                              };
        }
        #region Properties
        /// <summary>
        /// Name is the only property in this class marked Key = true.
        /// </summary>
        [PropertyAttribute("Name", Key = true)]
        public String Name {
            get { return _Name; }
            // SetValue comes first, so if it throws, the old Name is kept.
            set { SetValue("Name", value); _Name = value; }
        }
        #endregion

        #region Static CRUD operations
        public static NativeFeature Create(SwisContext db, NativeFeature entityToCreate)
        {
            // Uses the same literal type name as the EntityAttribute.
            return Create<NativeFeature>(db, "System.NativeFeature", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public NativeFeature Create(SwisContext db)
        {
            // Instance form of Create: sends this under the same type name as the static overload.
            return Create<NativeFeature>(db, "System.NativeFeature", this);
        }
        #endregion

        #region Static CRUD operations
        public static NativeFeature Read(SwisContext db, string Uri)
        {
            return Read<NativeFeature>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public NativeFeature Read(SwisContext db)
        {
            // Reads by this instance's inherited Uri member and returns the result; nothing is
            // copied into this instance.
            return Read<NativeFeature>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, NativeFeature entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Binds to the static Update of this class, with this as the entity.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, NativeFeature entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, NativeFeature[] entitiesToDelete)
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

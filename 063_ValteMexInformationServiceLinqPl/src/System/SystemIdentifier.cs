/*
 * Binds the "System.SystemIdentifier" entity type to a class holding a string Identifier and a
 * nullable IsLocal flag. Each setter hands the new value to SetValue under the property name and
 * then stores it. Create and Read go through the generic base methods with this class as T. The
 * instance Update and Delete pass this to the static overloads in the class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    [EntityAttribute("System.SystemIdentifier")]
    public class SystemIdentifier : Entity, ISwisEntity
    {
		private string _Identifier;
		/// <summary>
		/// Three states, true, false or null; a new instance starts at null.
		/// </summary>
		private bool? _IsLocal;

        public SystemIdentifier()
        {
            // Maps Identifier and IsLocal to their System.SystemIdentifier-qualified names and
            // replaces whatever the Entity constructor set.
            propertyMapping = new Dictionary<String, String>()
                              {
                                  {"Identifier", "System.SystemIdentifier.Identifier"},
                                  {"IsLocal", "System.SystemIdentifier.IsLocal"},
                              };
        }
        #region Properties
        /// <summary>
        /// Identifier has no Key = true, and Read looks the entity up by Uri rather than by this
        /// value.
        /// </summary>
        [PropertyAttribute("Identifier")]
        public String Identifier {
            get { return _Identifier; }
            // SetValue comes first, so if it throws, the previous Identifier remains.
            set { SetValue("Identifier", value); _Identifier = value; }
        }

        [PropertyAttribute("IsLocal")]
        public Boolean? IsLocal {
            get { return _IsLocal; }
            set { SetValue("IsLocal", value); _IsLocal = value; }
        }
        #endregion

        #region Static CRUD operations
        public static SystemIdentifier Create(SwisContext db, SystemIdentifier entityToCreate)
        {
            // Uses the same literal as the EntityAttribute.
            return Create<SystemIdentifier>(db, "System.SystemIdentifier", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public SystemIdentifier Create(SwisContext db)
        {
            return Create<SystemIdentifier>(db, "System.SystemIdentifier", this);
        }
        #endregion

        #region Static CRUD operations
        public static SystemIdentifier Read(SwisContext db, string Uri)
        {
            return Read<SystemIdentifier>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public SystemIdentifier Read(SwisContext db)
        {
            // Reads via this instance's inherited Uri.
            return Read<SystemIdentifier>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, SystemIdentifier entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Resolves to this class's static Update, with this as the entity.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, SystemIdentifier entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, SystemIdentifier[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            // Resolves to this class's static Delete.
            Delete(db, this);
        }
        #endregion
    }
}

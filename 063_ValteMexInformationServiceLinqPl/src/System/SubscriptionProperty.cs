/*
 * Maps the "System.SubscriptionProperty" entity type to a class with three string properties,
 * EntityName, IndicationType and PropertyName, each written through SetValue before its field is
 * set. The constructor's map pairs each of those names with its
 * System.SubscriptionProperty-qualified form. Create and Read wrap the generic base calls with
 * this class and the literal type name. The instance Update and Delete pass this to the static
 * overloads alongside them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    [EntityAttribute("System.SubscriptionProperty")]
    public class SubscriptionProperty : Entity, ISwisEntity
    {
		private string _EntityName;
		private string _IndicationType;
		private string _PropertyName;

        public SubscriptionProperty()
        {
            // The keys equal the PropertyAttribute names below; for example, PropertyName maps to
            // System.SubscriptionProperty.PropertyName. A property added to the class would need
            // its own entry here to follow the same pattern, and a duplicate key would throw on
            // construction.
            propertyMapping = new Dictionary<String, String>()
                              {
                                  {"EntityName", "System.SubscriptionProperty.EntityName"},
                                  {"IndicationType", "System.SubscriptionProperty.IndicationType"},
                                  {"PropertyName", "System.SubscriptionProperty.PropertyName"},
                              };
        }
        #region Properties
        /// <summary>
        /// None of the three properties carries Key = true.
        /// </summary>
        [PropertyAttribute("EntityName")]
        public String EntityName {
            get { return _EntityName; }
            // Strings are stored as given; empty strings and null are both accepted.
            set { SetValue("EntityName", value); _EntityName = value; }
        }

        [PropertyAttribute("IndicationType")]
        public String IndicationType {
            get { return _IndicationType; }
            set { SetValue("IndicationType", value); _IndicationType = value; }
        }

        [PropertyAttribute("PropertyName")]
        public String PropertyName {
            get { return _PropertyName; }
            // SetValue runs first, so if it throws, the old PropertyName stays.
            set { SetValue("PropertyName", value); _PropertyName = value; }
        }
        #endregion

        #region Static CRUD operations
        public static SubscriptionProperty Create(SwisContext db, SubscriptionProperty entityToCreate)
        {
            // Uses the same literal as the EntityAttribute.
            return Create<SubscriptionProperty>(db, "System.SubscriptionProperty", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public SubscriptionProperty Create(SwisContext db)
        {
            // Instance Create, with this object as the payload.
            return Create<SubscriptionProperty>(db, "System.SubscriptionProperty", this);
        }
        #endregion

        #region Static CRUD operations
        public static SubscriptionProperty Read(SwisContext db, string Uri)
        {
            return Read<SubscriptionProperty>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public SubscriptionProperty Read(SwisContext db)
        {
            // Looks up by this instance's inherited Uri.
            return Read<SubscriptionProperty>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, SubscriptionProperty entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Forwards to the static Update of this class, with this as the entity.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, SubscriptionProperty entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, SubscriptionProperty[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            // Forwards to the static Delete of this class.
            Delete(db, this);
        }
        #endregion
    }
}

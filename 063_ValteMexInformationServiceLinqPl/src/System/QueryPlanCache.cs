/*
 * Represents the "System.QueryPlanCache" entity with three properties, HitCount, Query and
 * UserName, each reported through SetValue when set. Besides the Create and Read wrappers, it
 * exposes a Clear verb in two forms, and both go through the inherited Invoke with the entity name
 * and the verb name. The constructor's map ties each short property name to its qualified name.
 * The instance Update and Delete pass this to the static overloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.System
{
    [EntityAttribute("System.QueryPlanCache")]
    public class QueryPlanCache : Entity, ISwisEntity
    {
		/// <summary>
		/// Held as a nullable 64-bit count, so values above Int32.MaxValue fit, and null is also
		/// accepted.
		/// </summary>
		private long? _HitCount;
		private string _Query;
		private string _UserName;

        public QueryPlanCache()
        {
            // Each key matches a PropertyAttribute name below, and each value prefixes it with the
            // entity type name; for example, HitCount maps to System.QueryPlanCache.HitCount. A
            // duplicate key would make Add throw when the object is constructed.
            propertyMapping = new Dictionary<String, String>()
                              {
                                  {"HitCount", "System.QueryPlanCache.HitCount"},
                                  {"Query", "System.QueryPlanCache.Query"},
                                  {"UserName", "System.QueryPlanCache.UserName"},
                              };
        }
        #region Properties
        [PropertyAttribute("HitCount")]
        public Int64? HitCount {
            get { return _HitCount; }
            // SetValue runs before the field is written, so if it throws, the old count stays.
            set { SetValue("HitCount", value); _HitCount = value; }
        }

        [PropertyAttribute("Query")]
        public String Query {
            get { return _Query; }
            set { SetValue("Query", value); _Query = value; }
        }

        [PropertyAttribute("UserName")]
        public String UserName {
            get { return _UserName; }
            set { SetValue("UserName", value); _UserName = value; }
        }
        #endregion

        #region Static Invoke
        /// <summary>
        /// T appears only in the return type and cannot be inferred, so callers must name it, as in
        /// Clear&lt;int&gt;(db). The arguments are passed straight through; with none, parameters
        /// is an empty array, not null.
        /// </summary>
        public static T Clear<T>(SwisContext db, params object[] parameters)
        {
            return Invoke<T>(db, "System.QueryPlanCache", "Clear", parameters);
        }

        public static void Clear(SwisContext db, params object[] parameters)
        {
            // A plain Clear(db) binds to this overload. It makes the same Invoke call with object
            // as the type argument and discards the result.
            Invoke<object>(db, "System.QueryPlanCache", "Clear", parameters);
        }
        #endregion

        #region Static CRUD operations
        public static QueryPlanCache Create(SwisContext db, QueryPlanCache entityToCreate)
        {
            // Creates under the literal type name System.QueryPlanCache, which matches the
            // EntityAttribute.
            return Create<QueryPlanCache>(db, "System.QueryPlanCache", entityToCreate);
        }
        #endregion

        #region Non-Static CRUD operations
        public QueryPlanCache Create(SwisContext db)
        {
            return Create<QueryPlanCache>(db, "System.QueryPlanCache", this);
        }
        #endregion

        #region Static CRUD operations
        public static QueryPlanCache Read(SwisContext db, string Uri)
        {
            return Read<QueryPlanCache>(db, Uri);
        }
        #endregion

        #region Non-Static CRUD operations
        public QueryPlanCache Read(SwisContext db)
        {
            // Uses the inherited Uri of this instance as the lookup key.
            return Read<QueryPlanCache>(db, Uri);
        }
        #endregion

        #region Static CRUD operations
        public static void Update(SwisContext db, QueryPlanCache entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Goes to the static Update overload of this class, with this as the entity.
            Update(db, this, propertySet);
        }
        #endregion

        #region Static CRUD operations
        public static void Delete(SwisContext db, QueryPlanCache entityToDelete)
        {
            Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, QueryPlanCache[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        #endregion

        #region Non-Static CRUD operations
        public void Delete(SwisContext db)
        {
            // Goes to the static Delete overload of this class.
            Delete(db, this);
        }
        #endregion
    }
}

/*
 * Exposes the Orion.Reporting entity, which has no properties of its own, as a route to its
 * ExecuteSQL verb through SwisEntity.Invoke, alongside the usual CRUD wrappers.
 */
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.Reporting")]
    public class Reporting : Entity, ISwisEntity
    {
        public Reporting()
        {
            // The mapping is left empty, since the class declares no column properties.
            propertyMapping = new Dictionary<string, string>
            {
            };
        }

        #region Reporting operations

        /// <summary>
        /// The parameters array goes to the ExecuteSQL verb as given. The generic form returns the
        /// result as T, and the void form below calls Invoke&lt;object&gt; and discards it.
        /// </summary>
        public static T ExecuteSQL<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Reporting", "ExecuteSQL", parameters);
        }
        public static void ExecuteSQL(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Reporting", "ExecuteSQL", parameters);
        }

        #endregion

        #region CRUD operations

        /// <summary>
        /// The CRUD wrappers follow the same static and instance pattern as the other entities,
        /// with Orion.Reporting as the type name.
        /// </summary>
        public new static Reporting Create(SwisContext db, Reporting entityToCreate)
        {
            return SwisEntity.Create<Reporting>(db, "Orion.Reporting", entityToCreate);
        }
        public new Reporting Create(SwisContext db)
        {
            return SwisEntity.Create<Reporting>(db, "Orion.Reporting", this);
        }
        public new static Reporting Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Reporting>(db, Uri);
        }
        public new Reporting Read(SwisContext db)
        {
            // Reads by this.Uri and returns the result without changing this instance.
            return SwisEntity.Read<Reporting>(db, Uri);
        }
        public new static void Update(SwisContext db, Reporting entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db,this, propertySet);
        }
        public new static void Delete(SwisContext db, Reporting entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        public new static void BulkDelete(SwisContext db, Reporting[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        public new void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion
    }
}

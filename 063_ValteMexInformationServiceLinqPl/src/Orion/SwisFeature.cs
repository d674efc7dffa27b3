/*
 * Represents a feature entity whose only mapped property is Name. It derives from the base Feature
 * class and declares no properties of its own. The constructor sets that one-entry mapping, and
 * Create, Read, Update, Delete and BulkDelete forward to SwisEntity with the type name used in the
 * EntityAttribute.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    ///<summary>
    ///An entity representing the Orion.SwisFeature SWIS schema entity (type).
    ///</summary>
    [EntityAttribute("Orion.SwisFeature")]
    public class SwisFeature : ValteMex.InformationService.Linq.Plugins.Core.System.Feature, ISwisEntity
    {
        public SwisFeature()
        {
            // The mapped name uses the entity's own prefix, and Name is not declared in this
            // class.
            this.propertyMapping = new Dictionary<string, string>()
            {
                {"Name", "Orion.SwisFeature.Name"}
            };
        }

        public static SwisFeature Create(SwisContext db, SwisFeature entityToCreate)
        {
            return SwisEntity.Create<SwisFeature>(db, "Orion.SwisFeature", entityToCreate);
        }

        public SwisFeature Create(SwisContext db)
        {
            return SwisEntity.Create<SwisFeature>(db, "Orion.SwisFeature", this);
        }

        public static SwisFeature Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<SwisFeature>(db, Uri);
        }

        /// <summary>
        /// Reads by this instance's Uri and returns the result, leaving this object unchanged.
        /// </summary>
        public SwisFeature Read(SwisContext db)
        {
            return SwisEntity.Read<SwisFeature>(db, this.Uri);
        }

        public static void Update(SwisContext db, SwisFeature entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, SwisFeature entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, SwisFeature[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Gives the LINQ provider a typed class for the Orion.DependencyEntities entity, whose records
 * hold an entity name with two nullable flags, ValidChild and ValidParent. The constructor fills
 * propertyMapping, each setter reports to the base class through SetValue before storing its
 * field, and the static and instance methods forward create, read, update and delete to SwisEntity
 * under the entity name.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    [Entity("Orion.DependencyEntities")]
    public class DependencyEntities : global::ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public DependencyEntities()
        {
            // Holds three entries, one for each property. Each value is "dbo.DependencyEntities."
            // followed by the key, and each key matches the name in that property's Property
            // attribute and SetValue call.
            propertyMapping = new Dictionary<string, string>() { { "EntityName", "dbo.DependencyEntities.EntityName" }, { "ValidChild", "dbo.DependencyEntities.ValidChild" }, { "ValidParent", "dbo.DependencyEntities.ValidParent" } };
        }

        private string _EntityName;

        /// <summary>
        /// The key here is a string, unlike the integer keys of the other entities in this
        /// namespace, so it can be null and no type check stands between it and an empty name.
        /// </summary>
        [Property("EntityName", Key = true)]
        public string EntityName
        {
            get
            {
                return this._EntityName;
            }

            set
            {
                // SetValue runs before the field is assigned, so a throw from SetValue leaves the
                // old value in place.
                base.SetValue("EntityName", value);
                this._EntityName = value;
            }
        }
        private Nullable<bool> _ValidChild;

        [Property("ValidChild")]
        public Nullable<bool> ValidChild
        {
            get
            {
                return this._ValidChild;
            }

            set
            {
                base.SetValue("ValidChild", value);
                this._ValidChild = value;
            }
        }
        private Nullable<bool> _ValidParent;

        [Property("ValidParent")]
        public Nullable<bool> ValidParent
        {
            get
            {
                return this._ValidParent;
            }

            set
            {
                base.SetValue("ValidParent", value);
                this._ValidParent = value;
            }
        }
        public static DependencyEntities Create(SwisContext db, DependencyEntities entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.DependencyEntities", entityToCreate);
        }

        public DependencyEntities Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.DependencyEntities", this);
        }

        public static DependencyEntities Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<DependencyEntities>(db, Uri);
        }

        public DependencyEntities Read(SwisContext db)
        {
            // Uses the entity's own Uri member, so the instance needs that member set before this
            // call.
            return SwisEntity.Read<DependencyEntities>(db, this.Uri);
        }

        public static void Update(SwisContext db, DependencyEntities entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, DependencyEntities entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, DependencyEntities[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

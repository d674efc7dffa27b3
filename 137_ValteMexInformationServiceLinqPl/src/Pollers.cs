/*
 * Represents one row of the Orion.Pollers entity as a typed object with a nullable value per
 * column, and forwards persistence to SwisEntity. The constructor fills propertyMapping, which
 * pairs each property name with its dbo.Pollers column name. Each property setter reports the
 * change through SetValue under that same name, then stores the value in its backing field. The
 * CRUD region wraps SwisEntity calls in two forms: static ones that take an entity, and instance
 * ones that act on this object. Create names the entity type, and Read locates a record by Uri.
 */
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.Pollers")]
    public class Pollers : Entity, ISwisEntity
    {
        /// <summary>
        /// Backing fields are nullable, so null is kept apart from false or 0.
        /// </summary>
        private bool? _Enabled;
        private string _NetObject;
        private int? _NetObjectID;
        private string _NetObjectType;
        private int? _PollerID;
        private string _PollerType;

        public Pollers()
        {
            // The keys match the names passed to SetValue and PropertyAttribute below, so keep all
            // three in step when renaming a property.
            propertyMapping = new Dictionary<string, string>
            {
                {"Enabled", "dbo.Pollers.Enabled"},
                {"NetObject", "dbo.Pollers.NetObject"},
                {"NetObjectID", "dbo.Pollers.NetObjectID"},
                {"NetObjectType", "dbo.Pollers.NetObjectType"},
                {"PollerID", "dbo.Pollers.PollerID"},
                {"PollerType", "dbo.Pollers.PollerType"}
            };
        }

        [PropertyAttribute("Enabled")]
        public bool? Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                // SetValue runs before the field is written, so if it throws, the stored value
                // stays unchanged.
                SetValue("Enabled", value);
                _Enabled = value;
            }
        }

        [PropertyAttribute("NetObject")]
        public string NetObject
        {
            get
            {
                return _NetObject;
            }
            set
            {
                SetValue("NetObject", value);
                _NetObject = value;
            }
        }

        [PropertyAttribute("NetObjectID")]
        public int? NetObjectID
        {
            get
            {
                return _NetObjectID;
            }
            set
            {
                SetValue("NetObjectID", value);
                _NetObjectID = value;
            }
        }

        [PropertyAttribute("NetObjectType")]
        public string NetObjectType
        {
            get
            {
                return _NetObjectType;
            }
            set
            {
                SetValue("NetObjectType", value);
                _NetObjectType = value;
            }
        }

        /// <summary>
        /// PollerID is the only property in this class flagged Key = true.
        /// </summary>
        [PropertyAttribute("PollerID", Key = true)]
        public int? PollerID
        {
            get
            {
                return _PollerID;
            }
            set
            {
                SetValue("PollerID", value);
                _PollerID = value;
            }
        }

        [PropertyAttribute("PollerType")]
        public string PollerType
        {
            get
            {
                return _PollerType;
            }
            set
            {
                SetValue("PollerType", value);
                _PollerType = value;
            }
        }


        #region CRUD operations

        /// <summary>
        /// The static and instance forms differ only in whether the entity is passed in or is this
        /// object; the type name passed here is the same string as the EntityAttribute above.
        /// </summary>
        public new static Pollers Create(SwisContext db, Pollers entityToCreate)
        {
            return SwisEntity.Create<Pollers>(db, "Orion.Pollers", entityToCreate);
        }
        public new Pollers Create(SwisContext db)
        {
            return SwisEntity.Create<Pollers>(db, "Orion.Pollers", this);
        }
        public new static Pollers Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Pollers>(db, Uri);
        }
        /// <summary>
        /// Reads by this object's Uri and returns the result; nothing on this instance is assigned.
        /// </summary>
        public new Pollers Read(SwisContext db)
        {
            return SwisEntity.Read<Pollers>(db, Uri);
        }
        /// <summary>
        /// A null propertySet, the default, is passed on to SwisEntity.Update unchanged.
        /// </summary>
        public new static void Update(SwisContext db, Pollers entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db,this, propertySet);
        }
        public new static void Delete(SwisContext db, Pollers entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// BulkDelete exists only in a static form, and it hands the whole array over in one call.
        /// </summary>
        public new static void BulkDelete(SwisContext db, Pollers[] entitiesToDelete)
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

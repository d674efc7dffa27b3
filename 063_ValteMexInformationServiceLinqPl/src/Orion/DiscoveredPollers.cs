/*
 * Gives the LINQ provider a typed class for the Orion.DiscoveredPollers entity, whose records tie
 * a poller type to a net object ID and type under a profile ID. The constructor fills
 * propertyMapping. Each setter calls the base SetValue before storing its private field, and the
 * static and instance methods forward create, read, update, delete and bulk delete to SwisEntity.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    [Entity("Orion.DiscoveredPollers")]
    public class DiscoveredPollers : global::ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public DiscoveredPollers()
        {
            // Holds five entries, one for each property. Each value is "dbo.DiscoveredPollers."
            // followed by the key.
            propertyMapping = new Dictionary<string, string>() { { "ID", "dbo.DiscoveredPollers.ID" }, { "NetObjectID", "dbo.DiscoveredPollers.NetObjectID" }, { "NetObjectType", "dbo.DiscoveredPollers.NetObjectType" }, { "PollerType", "dbo.DiscoveredPollers.PollerType" }, { "ProfileID", "dbo.DiscoveredPollers.ProfileID" } };
        }

        private Nullable<int> _ID;

        /// <summary>
        /// ID is the only property flagged with Key = true here.
        /// </summary>
        [Property("ID", Key = true)]
        public Nullable<int> ID
        {
            get
            {
                return this._ID;
            }

            set
            {
                // SetValue is called before the field is written, so a failure in SetValue keeps
                // the previous ID.
                base.SetValue("ID", value);
                this._ID = value;
            }
        }
        private Nullable<int> _NetObjectID;

        [Property("NetObjectID")]
        public Nullable<int> NetObjectID
        {
            get
            {
                return this._NetObjectID;
            }

            set
            {
                base.SetValue("NetObjectID", value);
                this._NetObjectID = value;
            }
        }
        private string _NetObjectType;

        [Property("NetObjectType")]
        public string NetObjectType
        {
            get
            {
                return this._NetObjectType;
            }

            set
            {
                base.SetValue("NetObjectType", value);
                this._NetObjectType = value;
            }
        }
        private string _PollerType;

        [Property("PollerType")]
        public string PollerType
        {
            get
            {
                return this._PollerType;
            }

            set
            {
                base.SetValue("PollerType", value);
                this._PollerType = value;
            }
        }
        private Nullable<int> _ProfileID;

        /// <summary>
        /// Unlike the ProfileID properties of DiscoveredNodes and DiscoveredVolumes, this one is
        /// not flagged with Key = true.
        /// </summary>
        [Property("ProfileID")]
        public Nullable<int> ProfileID
        {
            get
            {
                return this._ProfileID;
            }

            set
            {
                base.SetValue("ProfileID", value);
                this._ProfileID = value;
            }
        }
        public static DiscoveredPollers Create(SwisContext db, DiscoveredPollers entityToCreate)
        {
            // Passes the entity name literal, which has to stay equal to the one in the Entity
            // attribute.
            return SwisEntity.Create(db, "Orion.DiscoveredPollers", entityToCreate);
        }

        public DiscoveredPollers Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.DiscoveredPollers", this);
        }

        public static DiscoveredPollers Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<DiscoveredPollers>(db, Uri);
        }

        public DiscoveredPollers Read(SwisContext db)
        {
            // Uses the entity's own Uri member rather than any of this class's properties.
            return SwisEntity.Read<DiscoveredPollers>(db, this.Uri);
        }

        public static void Update(SwisContext db, DiscoveredPollers entityToUpdate, string[] propertySet = null)
        {
            // An omitted propertySet reaches SwisEntity.Update as null.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, DiscoveredPollers entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, DiscoveredPollers[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

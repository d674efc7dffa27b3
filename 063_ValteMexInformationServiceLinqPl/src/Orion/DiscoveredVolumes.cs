/*
 * Gives the LINQ provider a typed class for the Orion.DiscoveredVolumes entity, whose records
 * carry a discovered node ID, a profile ID, a volume index, type and description, and an ignored
 * volume ID. The constructor fills propertyMapping. Each setter reports its name and value to the
 * base SetValue before storing its field, and the methods at the end forward create, read, update,
 * delete and bulk delete to SwisEntity under the entity name.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    [Entity("Orion.DiscoveredVolumes")]
    public class DiscoveredVolumes : global::ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public DiscoveredVolumes()
        {
            // Holds six entries, one for each property. Each value is "dbo.DiscoveredVolumes."
            // followed by the key. A repeated key would make Add throw ArgumentException on every
            // construction.
            propertyMapping = new Dictionary<string, string>() { { "DiscoveredNodeID", "dbo.DiscoveredVolumes.DiscoveredNodeID" }, { "IgnoredVolumeID", "dbo.DiscoveredVolumes.IgnoredVolumeID" }, { "ProfileID", "dbo.DiscoveredVolumes.ProfileID" }, { "VolumeDescription", "dbo.DiscoveredVolumes.VolumeDescription" }, { "VolumeIndex", "dbo.DiscoveredVolumes.VolumeIndex" }, { "VolumeType", "dbo.DiscoveredVolumes.VolumeType" } };
        }

        private Nullable<int> _DiscoveredNodeID;

        /// <summary>
        /// One of three properties flagged with Key = true in this class. The others are ProfileID
        /// and VolumeIndex, so all three carry the key flag together.
        /// </summary>
        [Property("DiscoveredNodeID", Key = true)]
        public Nullable<int> DiscoveredNodeID
        {
            get
            {
                return this._DiscoveredNodeID;
            }

            set
            {
                // SetValue runs first, so the field changes only if that call returns normally.
                base.SetValue("DiscoveredNodeID", value);
                this._DiscoveredNodeID = value;
            }
        }
        private Nullable<int> _IgnoredVolumeID;

        [Property("IgnoredVolumeID")]
        public Nullable<int> IgnoredVolumeID
        {
            get
            {
                return this._IgnoredVolumeID;
            }

            set
            {
                base.SetValue("IgnoredVolumeID", value);
                this._IgnoredVolumeID = value;
            }
        }
        private Nullable<int> _ProfileID;

        [Property("ProfileID", Key = true)]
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
        private string _VolumeDescription;

        [Property("VolumeDescription")]
        public string VolumeDescription
        {
            get
            {
                return this._VolumeDescription;
            }

            set
            {
                base.SetValue("VolumeDescription", value);
                this._VolumeDescription = value;
            }
        }
        private Nullable<int> _VolumeIndex;

        /// <summary>
        /// Third Key = true property. Like the other two keys, it is a nullable int and can be left
        /// null.
        /// </summary>
        [Property("VolumeIndex", Key = true)]
        public Nullable<int> VolumeIndex
        {
            get
            {
                return this._VolumeIndex;
            }

            set
            {
                base.SetValue("VolumeIndex", value);
                this._VolumeIndex = value;
            }
        }
        /// <summary>
        /// Kept as a nullable int with no mapping to names or range check here.
        /// </summary>
        private Nullable<int> _VolumeType;

        [Property("VolumeType")]
        public Nullable<int> VolumeType
        {
            get
            {
                return this._VolumeType;
            }

            set
            {
                base.SetValue("VolumeType", value);
                this._VolumeType = value;
            }
        }
        public static DiscoveredVolumes Create(SwisContext db, DiscoveredVolumes entityToCreate)
        {
            // Passes "Orion.DiscoveredVolumes", which matches the Entity attribute. Both strings
            // have to change together.
            return SwisEntity.Create(db, "Orion.DiscoveredVolumes", entityToCreate);
        }

        public DiscoveredVolumes Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.DiscoveredVolumes", this);
        }

        public static DiscoveredVolumes Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<DiscoveredVolumes>(db, Uri);
        }

        public DiscoveredVolumes Read(SwisContext db)
        {
            // Reads by the entity's own Uri member, so that member must be set on this instance
            // first.
            return SwisEntity.Read<DiscoveredVolumes>(db, this.Uri);
        }

        public static void Update(SwisContext db, DiscoveredVolumes entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, DiscoveredVolumes entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, DiscoveredVolumes[] entitiesToDelete)
        {
            // Sends the array in a single SwisEntity.BulkDelete call rather than one Delete per
            // item.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}

/*
 * Wraps a collector Entity as a typed volume record: each property reads or writes a named entry
 * in the entity's property bag, while ID and Status use members of the entity itself. A new Volume
 * tags its entity with NetObjectType "V"; VolumeFromEntity and FromEntity wrap an existing one,
 * and ToEntity returns it. LoadDataFromReader fills the entity from one IDataReader row, copying
 * each non-null column under its column name and deriving the parent identifier from NodeID.
 * GetFullName then uses that parent identifier to look up the owning node through an
 * IEntityManager and prefix its caption.
 */
using System;
using System.Text;
using System.Data;
using ValteMex.Orion.Collector.Plugins;
using ValteMex.Logging;
using ValteMex.Orion.Collector.Plugins.DAL;

namespace ValteMex.Orion.Collector.Plugins.BL
{
    public class Volume
    {
        /// <summary>
        /// Static logger for missing-property warnings and for debug notes about skipped null
        /// columns.
        /// </summary>
        private static readonly Log _log = new Log();

        #region Constructor, fields

        /// <summary>
        /// Sole holder of the volume's data; the properties, LoadDataFromReader and GetFullName all
        /// read or write it.
        /// </summary>
        private ValteMex.Collector.Contract.Entity _entity;
        #endregion

        #region ctors...

        /// <summary>
        /// New entity tagged with NetObjectType "V"; the wrapping constructor below keeps whatever
        /// type the given entity has.
        /// </summary>
        public Volume()
        {
            this._entity = new ValteMex.Collector.Contract.Entity();
            this._entity.NetObjectType = "V";
        }

        /// <summary>
        /// Wraps the entity as it is; VolumeFromEntity is the public way in and filters out null.
        /// </summary>
        internal Volume(ValteMex.Collector.Contract.Entity entity)
        {
            this._entity = entity;
        }

        /// <summary>
        /// Returns volume caption. If Caption is null, volume description will be returned.
        /// </summary>
        public string VolumeCaption()
        {
            // An empty Caption falls back too, not only null: Caption "" with VolumeDescription
            // "Local Disk" yields "Local Disk", and the description is returned even if it is
            // empty as well.
            string result = Caption;
            if (String.IsNullOrEmpty(result))
                result = VolumeDescription;

            return result;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Bag keys. LoadDataFromReader stores each column under its own column name, so a typed
        /// property reads a loaded column when that column name equals its key here.
        /// </summary>
        public static class Property
        {
            public const string NodeID = "NodeID";
            /// <summary>
            /// No typed property uses this key; LoadDataFromReader reads this column into ID, and
            /// its loop also stores it in the bag.
            /// </summary>
            public const string VolumeID = "VolumeID";
            public const string VolumeIndex = "VolumeIndex";
            public const string VolumeDescription = "VolumeDescription";
            public const string PollInterval = "PollInterval";
            public const string Caption = "Caption";
            public const string VolumeType = "VolumeType";
            public const string VolumeTypeIcon = "VolumeTypeIcon";
            public const string StatCollection = "StatCollection";
            public const string RediscoveryInterval = "RediscoveryInterval";
            /// <summary>
            /// The Status property does not use this key; it reads the entity's Status member
            /// instead.
            /// </summary>
            public const string Status = "Status";
            public const string StatusLED = "StatusLED";
            public const string VolumeResponding = "VolumeResponding";
            public const string FullName = "FullName";
            public const string VolumeSize = "VolumeSize";
            public const string VolumePercentUsed = "VolumePercentUsed";
            public const string VolumeSpaceAvailable = "VolumeSpaceAvailable";
            public const string VolumeSpaceUsed = "VolumeSpaceUsed";
            public const string VolumeAllocationFailuresThisHour = "VolumeAllocationFailuresThisHour";
            public const string VolumeAllocationFailuresToday = "VolumeAllocationFailuresToday";
            public const string DiskQueueLength = "DiskQueueLength";
            public const string DiskTransfer = "DiskTransfer";
            public const string DiskReads = "DiskReads";
            public const string DiskWrites = "DiskWrites";
            public const string TotalDiskIOPS = "TotalDiskIOPS";
            public const string UnManaged = "UnManaged";
            public const string UnManageUntil = "UnManageUntil";
            public const string UnManageFrom = "UnManageFrom";
            public const string NextPoll = "NextPoll";
            public const string LastSync = "LastSync";
            public const string NextRediscovery = "NextRediscovery";
            public const string DeviceId = "DeviceId";
            public const string DiskSerialNumber = "DiskSerialNumber";
            public const string InterfaceType = "InterfaceType";
            public const string SCSITargetId = "SCSITargetId";
            public const string SCSIPortId = "SCSIPortId";
            public const string SCSILunId = "SCSILunId";
            public const string SCSIControllerId = "SCSIControllerId";
            public const string SCSIPortOffset = "SCSIPortOffset";
            public const string VolumeTypeID = "VolumeTypeID";
        }

        /// <summary>
        /// Entity Id member, not a bag entry; LoadDataFromReader sets it from the VolumeID column.
        /// </summary>
        public int ID
        {
            get { return _entity.Id; }
            set { _entity.Id = value; }
        }

        public int NodeID
        {
            get { return GetPropertyValue<int>(Property.NodeID); }
            set { _entity.SetPropertyValue(Property.NodeID, value); }
        }

        public string Caption
        {
            get { return GetPropertyValue<string>(Property.Caption); }
            set { _entity.SetPropertyValue(Property.Caption, value); }
        }

        public string VolumeDescription
        {
            get { return GetPropertyValue<string>(Property.VolumeDescription); }
            set { _entity.SetPropertyValue(Property.VolumeDescription, value); }
        }

        public int VolumeIndex
        {
            get { return GetPropertyValue<int>(Property.VolumeIndex); }
            set { _entity.SetPropertyValue(Property.VolumeIndex, value); }
        }

        public int PollInterval
        {
            get { return GetPropertyValue<int>(Property.PollInterval); }
            set { _entity.SetPropertyValue(Property.PollInterval, value); }
        }

        public int StatCollection
        {
            get { return GetPropertyValue <int>(Property.StatCollection); }
            set { _entity.SetPropertyValue(Property.StatCollection, value); }
        }

        public int RediscoveryInterval
        {
            get { return GetPropertyValue<int>(Property.RediscoveryInterval); }
            set { _entity.SetPropertyValue(Property.RediscoveryInterval, value); }
        }

        public Int64 VolumeSize
        {
            get { return GetPropertyValue<Int64>(Property.VolumeSize); }
            set { _entity.SetPropertyValue(Property.VolumeSize, value); }
        }

        public float VolumePercentUsed
        {
            get { return GetPropertyValue<float>(Property.VolumePercentUsed); }
            set { _entity.SetPropertyValue(Property.VolumePercentUsed, value); }
        }

        public Int64 VolumeSpaceAvailable
        {
            get { return GetPropertyValue<Int64>(Property.VolumeSpaceAvailable); }
            set { _entity.SetPropertyValue(Property.VolumeSpaceAvailable, value); }
        }

        public Int64 VolumeSpaceUsed
        {
            get { return GetPropertyValue<Int64>(Property.VolumeSpaceUsed); }
            set { _entity.SetPropertyValue(Property.VolumeSpaceUsed, value); }
        }

        public string VolumeType
        {
            get { return GetPropertyValue<string>(Property.VolumeType); }
            set { _entity.SetPropertyValue(Property.VolumeType, value); }
        }

        public int VolumeTypeID
        {
            get { return GetPropertyValue<int>(Property.VolumeTypeID); }
            set { _entity.SetPropertyValue(Property.VolumeTypeID, value); }
        }

        public int VolumeAllocationFailuresThisHour
        {
            get { return GetPropertyValue<int>(Property.VolumeAllocationFailuresThisHour); }
            set { _entity.SetPropertyValue(Property.VolumeAllocationFailuresThisHour, value); }
        }

        public int VolumeAllocationFailuresToday
        {
            get { return GetPropertyValue<int>(Property.VolumeAllocationFailuresToday); }
            set { _entity.SetPropertyValue(Property.VolumeAllocationFailuresToday, value); }
        }

        public DateTime NextPoll
        {
            get { return GetPropertyValue<DateTime>(Property.NextPoll); }
            set { _entity.SetPropertyValue(Property.NextPoll,value); }
        }

        public DateTime NextRediscovery
        {
            get { return GetPropertyValue<DateTime>(Property.NextRediscovery); }
            set { _entity.SetPropertyValue(Property.NextRediscovery, value); }
        }

        public bool UnManaged
        {
            get { return GetPropertyValue<bool>(Property.UnManaged); }
            set { _entity.SetPropertyValue(Property.UnManaged, value); }
        }

        public DateTime UnManageFrom
        {
            get { return GetPropertyValue<DateTime>(Property.UnManageFrom); }
            set { _entity.SetPropertyValue(Property.UnManageFrom, value); }
        }

        public DateTime UnManageUntil
        {
            get { return GetPropertyValue<DateTime>(Property.UnManageUntil); }
            set { _entity.SetPropertyValue(Property.UnManageUntil, value); }
        }

        public bool VolumeResponding
        {
            get { return GetPropertyValue<bool>(Property.VolumeResponding); }
            set { _entity.SetPropertyValue(Property.VolumeResponding, value); }
        }

        /// <summary>
        /// Casts the entity's Status member to NodeStatus and back with no range check, so any
        /// integer round-trips even when NodeStatus names no such value.
        /// </summary>
        public NodeStatus Status
        {
            get { return (NodeStatus)_entity.Status; }
            set { this._entity.Status = (int)value; }
        }

        public string StatusLED
        {
            get { return GetPropertyValue<string>(Property.StatusLED); }
            set { _entity.SetPropertyValue(Property.StatusLED, value); }
        }

        public DateTime LastSync
        {
            get { return GetPropertyValue<DateTime>(Property.LastSync); }
            set { _entity.SetPropertyValue(Property.LastSync, value); }
        }

        public string FullName
        {
            get { return GetPropertyValue<string>(Property.FullName); }
            set { _entity.SetPropertyValue(Property.FullName, value); }
        }

        public double? DiskQueueLength
        {
            get { return GetPropertyValue<double?>(Property.DiskQueueLength); }
            set { _entity.SetPropertyValue(Property.DiskQueueLength, value); }
        }

        public double? DiskTransfer
        {
            get { return GetPropertyValue<double?>(Property.DiskTransfer); }
            set { _entity.SetPropertyValue(Property.DiskTransfer, value); }
        }

        public double? DiskReads
        {
            get { return GetPropertyValue<double?>(Property.DiskReads); }
            set { _entity.SetPropertyValue(Property.DiskReads, value); }
        }

        public double? DiskWrites
        {
            get { return GetPropertyValue<double?>(Property.DiskWrites); }
            set { _entity.SetPropertyValue(Property.DiskWrites, value); }
        }

        public double? TotalDiskIOPS
        {
            get { return GetPropertyValue<double?>(Property.TotalDiskIOPS); }
            set { _entity.SetPropertyValue(Property.TotalDiskIOPS, value); }
        }

        public string DeviceId
        {
            get { return GetPropertyValue<string>(Property.DeviceId); }
            set { _entity.SetPropertyValue(Property.DeviceId, value); }
        }

        public string DiskSerialNumber
        {
            get { return GetPropertyValue<string>(Property.DiskSerialNumber); }
            set { _entity.SetPropertyValue(Property.DiskSerialNumber, value); }
        }

        public string InterfaceType
        {
            get { return GetPropertyValue<string>(Property.InterfaceType); }
            set { _entity.SetPropertyValue(Property.InterfaceType, value); }
        }

        public int? SCSITargetId
        {
            get { return GetPropertyValue<int?>(Property.SCSITargetId); }
            set { _entity.SetPropertyValue(Property.SCSITargetId, value); }
        }

        public int? SCSIPortId
        {
            get { return GetPropertyValue<int?>(Property.SCSIPortId); }
            set { _entity.SetPropertyValue(Property.SCSIPortId, value); }
        }

        public int? SCSILunId
        {
            get { return GetPropertyValue<int?>(Property.SCSILunId); }
            set { _entity.SetPropertyValue(Property.SCSILunId, value); }
        }

        public string SCSIControllerId
        {
            get { return GetPropertyValue<string>(Property.SCSIControllerId); }
            set { _entity.SetPropertyValue(Property.SCSIControllerId, value); }
        }

        public int? SCSIPortOffset
        {
            get { return GetPropertyValue<int?>(Property.SCSIPortOffset); }
            set { _entity.SetPropertyValue(Property.SCSIPortOffset, value); }
        }

        /// <summary>
        /// Builds "&lt;node caption&gt;-&lt;volume caption&gt;" from the parent entity found by
        /// ParentEntityIdentifier, e.g. node caption "srv01" and Caption "C:" give "srv01-C:". If
        /// the manager returns no entity, the result is Caption alone, with no separator. The
        /// identifier is set by LoadDataFromReader from NodeID or comes with a wrapped entity.
        /// </summary>
        public string GetFullName(ValteMex.Collector.Contract.IEntityManager manager)
        {
            ValteMex.Collector.Contract.Entity node = manager.TryGetEntity(_entity.ParentEntityIdentifier);

            if (node == null)
                return this.Caption;

            return string.Format("{0}-{1}", Node.EntityToNode(node).NodeCaption(), this.Caption);
        }
        #endregion

        /// <summary>
        /// Null in, null out; otherwise wraps the entity without changing its NetObjectType.
        /// </summary>
        public static Volume VolumeFromEntity(ValteMex.Collector.Contract.Entity entity)
        {
            Volume volume = null;
            
            if (entity != null)
                volume = new Volume(entity);

            return volume;
        }

        /// <summary>
        /// A null argument is ignored, keeping the current entity and its values.
        /// </summary>
        public void FromEntity(ValteMex.Collector.Contract.Entity entity)
        {
            if (entity != null)
                _entity = entity;
        }

        /// <summary>
        /// Returns the backing entity with every value set or loaded through this object.
        /// </summary>
        public ValteMex.Collector.Contract.Entity ToEntity()
        {
            return _entity;
        }

        /// <summary>
        /// The warning here is narrower than a plain failed lookup: it fires only when the lookup
        /// fails and VolumesDAL.IsSynchronizedVolumeProperty accepts the name, and because of the
        /// &amp;&amp; that check runs only after a failed lookup. Either way the out value is
        /// returned.
        /// </summary>
        public T GetPropertyValue<T>(string propertyName)
        {
            T propertyValue;

            if (!_entity.TryGetPropertyValue<T>(propertyName, out propertyValue) &&
                VolumesDAL.IsSynchronizedVolumeProperty(propertyName))
            {
                _log.WarnFormat("Tried to get property that hasn't been initialized: {0}", propertyName);
            }

            return propertyValue;
        }

        /// <summary>
        /// Uses the untyped lookup and treats a null result as absent, so a stored null and a
        /// missing key both return false with default(T), and nothing is logged. The cast unboxes
        /// value types, so T must be the exact stored type: a stored Int32 read as Int64 throws
        /// InvalidCastException.
        /// </summary>
        public bool TryGetProperty<T>(string propertyName, out T value)
        {
            object propertyValue = _entity.TryGetPropertyValue(propertyName);
            value = propertyValue != null ? (T) propertyValue : default(T);
            return propertyValue != null;
        }

        #region Old methods from cores ValteMex.Collector.Core

        /// <summary>
        /// Copies the reader's current record into the entity. The reader must already be on a row
        /// and must contain a VolumeID column.
        /// </summary>
        public void LoadDataFromReader(IDataReader reader)
        {
            int volumeIdColumn = reader.GetOrdinal(Volume.Property.VolumeID);
            // ID is set before the loop so that the skip message below can include it.
            this.ID = reader.GetInt32(volumeIdColumn);

            // Every column is visited, so each column name becomes a bag key, including ones no
            // typed property reads.
            for (int columnOrdinal = 0; columnOrdinal < reader.FieldCount; columnOrdinal++)
            {
                string columnName = reader.GetName(columnOrdinal);
                if (reader.IsDBNull(columnOrdinal))
                {
                    // Null UnManageFrom and UnManageUntil are stored as DateTime.MinValue, so
                    // those two getters find an entry instead of taking the missing-property path.
                    if (columnName == Property.UnManageFrom || columnName == Property.UnManageUntil)
                    {
                        _entity.SetPropertyValue(columnName,DateTime.MinValue);
                        continue;
                    }
                }

                // Other null columns are not written at all, so any earlier value under that key
                // stays, and a never-set key still reads as missing.
                if (reader.IsDBNull(columnOrdinal))
                {
                    _log.DebugFormat("Skipping dbnull property initialization: VolumeId[{0}] - {1}", ID, columnName);
                    continue;
                }

                if (columnName == Property.VolumeResponding)
                {
                    // VolumeResponding arrives as text; only the exact string "Y" maps to true, so
                    // "y", "N" or anything else becomes false.
                    _entity.SetPropertyValue(columnName, reader.GetString(columnOrdinal) == "Y" ? true : false);
                    continue;
                }

                if(columnName == Property.NodeID) // NodeID is parent
                {
                    // The parent identifier is "N:" followed by the NodeID value, e.g. NodeID 42
                    // gives "N:42". There is no continue here, so NodeID is still stored in the
                    // bag by the next line.
                    _entity.ParentEntityIdentifier = "N:" + reader.GetValue(columnOrdinal);
                }
                // Stores the raw reader value, so a typed getter later reads whatever type the
                // column produced.
                _entity.SetPropertyValue(columnName, reader.GetValue(columnOrdinal));
            }
        }

        #endregion
    }
}

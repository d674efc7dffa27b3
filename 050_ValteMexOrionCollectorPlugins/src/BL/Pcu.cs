/*
 * Wraps a collector Entity as a typed PCU record: each property getter reads a named entry from
 * the entity's property bag through GetPropertyValue, and each setter writes it back with the
 * entity's SetPropertyValue, so the entity holds all of the object's state. ID and
 * ParentEntityIdentifier use members of the entity itself instead of the bag. A Pcu is either
 * built fresh, with NetObjectType set to "PCU", or wrapped around an existing entity by
 * PcuFromEntity or FromEntity, and ToEntity hands that entity back to callers. Reading an entry
 * the entity cannot supply logs a warning and still returns the out value.
 */
using System;
using ValteMex.Orion.Collector.Plugins;
using ValteMex.Logging;
using ValteMex.Orion.Collector.Plugins.DAL;

namespace ValteMex.Orion.Collector.Plugins.BL
{
    public class Pcu
    {
        /// <summary>
        /// Shared by all instances and used only to warn about reads of entries the entity does not
        /// hold.
        /// </summary>
        private static readonly Log _log = new Log();

        #region Constructor, fields

        /// <summary>
        /// The only store for every value below; FromEntity replaces it and ToEntity returns it.
        /// </summary>
        private ValteMex.Collector.Contract.Entity _entity;
        #endregion

        #region ctors...

        /// <summary>
        /// Starts from a new entity tagged with NetObjectType "PCU". The wrapping constructor below
        /// does not set this tag.
        /// </summary>
        public Pcu()
        {
            _entity = new ValteMex.Collector.Contract.Entity();
            _entity.NetObjectType = "PCU";
        }

        /// <summary>
        /// Wraps the given entity as it is, leaving NetObjectType alone; PcuFromEntity is the
        /// public route to this constructor and screens out null first.
        /// </summary>
        internal Pcu(ValteMex.Collector.Contract.Entity entity)
        {
            _entity = entity;
        }


        /// <summary>
        /// Display name: Name when it is non-empty, otherwise Model, e.g. Name "" and Model "X1"
        /// gives "X1". Both reads go through GetPropertyValue, so a missing Name logs a warning
        /// before the fallback runs.
        /// </summary>
        public string PcuName()
        {
            if (!string.IsNullOrEmpty(this.Name))
                return Name;
            else
                return Model;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Bag keys shared by each getter and its setter; code that writes through SetPropertyValue
        /// should use these names so the typed properties read the same entries.
        /// </summary>
        public static class Property
        {
            #region Class Members

            public const string NodeID = "NodeID";
            public const string PcuID = "PcuID";
            public const string Name = "Name";
            public const string Model = "Model";
            public const string SerialNumber = "SerialNumber";
            public const string BasicBatteryStatus = "BasicBatteryStatus";
            public const string OutputStatus = "OutputStatus";
            public const string LastFailCause = "LastFailCause";
            public const string ReplaceIndicator = "ReplaceIndicator";
            public const string Status = "Status";
            public const string FirmwareVersion = "FirmwareVersion";
            public const string ManufactureDateTime = "ManufactureDateTime";
            public const string RequestInventory = "RequestInventory";
            public const string PollState = "PollState";
            public const string AgentId = "AgentId";
            public const string AgentOsType = "AgentOsType";
            public const string StatCollection = "StatCollection";
            public const string PollInterval = "PollInterval";
            #endregion
        }

        /// <summary>
        /// Kept in the entity's Id member, not the bag, so reading it never goes through the
        /// missing-property warning.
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

        public int PcuID
        {
            get { return GetPropertyValue<int>(Property.PcuID); }
            set { _entity.SetPropertyValue(Property.PcuID, value); }
        }

        public string Name
        {
            get { return GetPropertyValue<string>(Property.Name); }
            set { _entity.SetPropertyValue(Property.Name, value); }
        }

        public string Model
        {
            get { return GetPropertyValue<string>(Property.Model); }
            set { _entity.SetPropertyValue(Property.Model, value); }
        }       

        public string SerialNumber
        {
            get { return GetPropertyValue<string>(Property.SerialNumber); }
            set { _entity.SetPropertyValue(Property.SerialNumber, value); }
        }

        public int BasicBatteryStatus
        {
            get { return GetPropertyValue<int>(Property.BasicBatteryStatus); }
            set { _entity.SetPropertyValue(Property.BasicBatteryStatus, value); }
        }

        public int OutputStatus
        {
            get { return GetPropertyValue <int>(Property.OutputStatus); }
            set { _entity.SetPropertyValue(Property.OutputStatus, value); }
        }

        public int LastFailCause
        {
            get { return GetPropertyValue<int>(Property.LastFailCause); }
            set { _entity.SetPropertyValue(Property.LastFailCause, value); }
        }

        public int ReplaceIndicator
        {
            get { return  GetPropertyValue<int>(Property.ReplaceIndicator); }
            set { _entity.SetPropertyValue(Property.ReplaceIndicator, value); }
        }

        public int Status
        {
            get { return GetPropertyValue<int>(Property.Status); }
            set { _entity.SetPropertyValue(Property.Status, value); }
        }

        public string FirmwareVersion
        {
            get { return GetPropertyValue<string>(Property.FirmwareVersion); }
            set { _entity.SetPropertyValue(Property.FirmwareVersion, value); }
        }

        /// <summary>
        /// DateTime is a value type, so a missing entry still yields whatever DateTime the out
        /// parameter holds; the warning log is the only sign of absence here.
        /// </summary>
        public DateTime ManufactureDateTime
        {
            get { return GetPropertyValue<DateTime>(Property.ManufactureDateTime); }
            set { _entity.SetPropertyValue(Property.ManufactureDateTime, value); }
        }

        public bool RequestInventory
        {
            get { return GetPropertyValue<bool>(Property.RequestInventory); }
            set { _entity.SetPropertyValue(Property.RequestInventory, value); }
        }

        public int PollState
        {
            get { return GetPropertyValue<int>(Property.PollState); }
            set { _entity.SetPropertyValue(Property.PollState, value); }
        }

        public int AgentId
        {
            get { return GetPropertyValue<int>(Property.AgentId); }
            set { _entity.SetPropertyValue(Property.AgentId, value); }
        }

        public string AgentOsType
        {
            get { return GetPropertyValue<string>(Property.AgentOsType); }
            set { _entity.SetPropertyValue(Property.AgentOsType, value); }
        }

        public short StatCollection
        {
            get { return GetPropertyValue<short>(Property.StatCollection); }
            set { _entity.SetPropertyValue(Property.StatCollection, value); }
        }

        public short PollInterval
        {
            get { return GetPropertyValue<short>(Property.PollInterval); }
            set { _entity.SetPropertyValue(Property.PollInterval, value); }
        }

        /// <summary>
        /// Also kept on the entity itself, outside the bag, like ID.
        /// </summary>
        public string ParentEntityIdentifier
        {
            get { return _entity.ParentEntityIdentifier; }
            set { _entity.ParentEntityIdentifier = value; }
        }

        /// <summary>
        /// Returns null for a null entity instead of wrapping it, so callers must check the result.
        /// </summary>
        public static Pcu PcuFromEntity(ValteMex.Collector.Contract.Entity entity)
        {
            if (entity == null)
                return null;

            return new Pcu(entity);
        }

        /// <summary>
        /// Swaps in a new backing entity; a null argument is ignored and the current entity, with
        /// all its values, stays in place.
        /// </summary>
        public void FromEntity(ValteMex.Collector.Contract.Entity entity)
        {
            if (entity != null)
                _entity = entity;
        }

        /// <summary>
        /// Lets code in the same assembly write any key, including ones no typed property reads.
        /// </summary>
        internal void SetPropertyValue(string name, object value)
        {
            _entity.SetPropertyValue(name, value);
        }
        #endregion

        /// <summary>
        /// Returns the backing entity, carrying every value set through this object.
        /// </summary>
        public ValteMex.Collector.Contract.Entity ToEntity()
        {
            return _entity;
        }

        /// <summary>
        /// Asks the entity for the named entry as T; on failure it logs the key and still returns
        /// the out value, so a caller cannot tell a missing entry from a stored one by the result
        /// alone.
        /// </summary>
        public T GetPropertyValue<T>(string propertyName)
        {
            T propertyValue;

            if (!_entity.TryGetPropertyValue<T>(propertyName, out propertyValue))
            {
                _log.WarnFormat("Tried to get property that hasn't been initialized: {0}", propertyName);
            }

            return propertyValue;
        }
    }
}

/*
 * Builds volume notifications from a Volume plus optional extra properties that callers register
 * through the Add methods. Source instance properties start from the base set and receive the
 * volume's instance type, ids, caption and full name, then the extras. Indication properties
 * follow the same pattern with the source instance type and origin. Extras are applied last, so a
 * caller can overwrite any fixed key, including InstanceType or Origin. The Add calls only take
 * effect if made before the base class gathers the properties.
 */
namespace ValteMex.Orion.Core.Common.Notification
{
    using System;
    using System.Collections.Generic;

    using ValteMex.Orion.Core.Common.Indications;
    using ValteMex.Orion.Core.Common.Models;

    public class VolumeNotification : CommonNotification
    {
        /// <summary>
        /// Read only when source instance properties are gathered, at which point its ids and names
        /// are copied out.
        /// </summary>
        private readonly Volume _volume;
        private readonly string _origin;

        /// <summary>
        /// Created lazily by the Add methods; null means no extras were registered.
        /// </summary>
        private IDictionary<string, object> _indicationProperties;
        private IDictionary<string, object> _sourceInstanceProperties;

        /// <summary>
        /// Uses the node notification default origin.
        /// </summary>
        public VolumeNotification(string indicationType, Volume volume, string accountId)
            : this(indicationType, volume, NodeNotification.DefaultOrigin, accountId)
        {
        }

        /// <summary>
        /// Rejects a null or empty origin.
        /// </summary>
        public VolumeNotification(string indicationType, Volume volume, string origin, string accountId)
            : base(indicationType, accountId)
        {
            if (string.IsNullOrEmpty(origin))
            {
                throw new ArgumentException("origin is not valid");
            }
            this._volume = volume;
            this._origin = origin;
        }

        /// <summary>
        /// A repeated key overwrites the earlier value, so the last call wins.
        /// </summary>
        public void AddIndicationProperty(string key, object value)
        {
            if (this._indicationProperties == null)
            {
                this._indicationProperties = new Dictionary<string, object>();
            }

            this._indicationProperties[key] = value;
        }

        /// <summary>
        /// A repeated key overwrites the earlier value, and the result overrides the fixed volume
        /// keys when gathered.
        /// </summary>
        public void AddSourceInstanceProperty(string key, object value)
        {
            if (this._sourceInstanceProperties == null)
            {
                this._sourceInstanceProperties = new Dictionary<string, object>();
            }

            this._sourceInstanceProperties[key] = value;
        }

        protected override IDictionary<string, object> GetSourceInstanceProperties()
        {
            IDictionary<string, object> properties = base.GetSourceInstanceProperties();

            properties["InstanceType"] = "Orion.Volumes";
            // The key is spelled NodeID here, while node notifications use NodeId.
            properties["NodeID"] = this._volume.NodeID;
            properties["VolumeID"] = this._volume.VolumeId;
            properties["Caption"] = this._volume.Caption;
            properties["FullName"] = this._volume.FullName;

            // Applied after the fixed keys, so an extra with the same name replaces the fixed
            // value.
            if (this._sourceInstanceProperties != null)
            {
                foreach (KeyValuePair<string, object> pair in this._sourceInstanceProperties)
                {
                    properties[pair.Key] = pair.Value;
                }
            }
            return properties;
        }

        protected override IDictionary<string, object> GetIndicationProperties()
        {
            IDictionary<string, object> properties = base.GetIndicationProperties();
            var indicationType = IndicationHelper.GetIndicationType(Indications.IndicationType.Created);
            var deleteIndicationType = IndicationHelper.GetIndicationType(Indications.IndicationType.Deleted);
            var objectModifiedIndicationType = IndicationHelper.GetIndicationType(Indications.IndicationType.ObjectModified);
            // Only Created, ObjectModified and Deleted indications are tagged with the volume
            // source instance type. Unlike node notifications, the origin and extras are still
            // added for every other type.
            if (this.IndicationType == indicationType ||
                this.IndicationType == objectModifiedIndicationType ||
                this.IndicationType == deleteIndicationType)
            {
                properties["SourceInstanceType"] = "Orion.Volumes";                
            }

            if (!string.IsNullOrEmpty(this._origin))
            {
                properties["Origin"] = this._origin;
            }

            // Applied last, so an extra can replace SourceInstanceType, Origin or any base key.
            if (this._indicationProperties != null)
            {
                foreach (KeyValuePair<string, object> pair in this._indicationProperties)
                {
                    properties[pair.Key] = pair.Value;
                }
            }
            return properties;
        }
    }
}

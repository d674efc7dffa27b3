/*
 * Holds one facility's configuration and counts its changes: every property setter compares the
 * new value with the stored field and, only when they differ, stores it and increments
 * ConfigRevision. Serialization, both data-contract and Json.NET, works on the private fields plus
 * ConfigRevision itself while the public properties are ignored, so loading a config restores the
 * saved revision instead of counting each field as a change. Equality covers all configurable
 * values but not the revision, and hashing uses RefId alone.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ValteMex.HighAvailability.Contract.Model
{
    [Serializable]
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Resource")]
    [KnownType(typeof(ResourceConfig))]
    public class FacilityConfig
    {
        /// <summary>
        /// Every backing field is serialized directly under its private name; the matching property
        /// is excluded so deserialization bypasses the revision counter.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private string _refId;

        [JsonIgnore]
        public string RefId
        {
            get { return _refId; }
            set
            {
                // The static Equals compares strings by value, so assigning the same id again
                // leaves ConfigRevision untouched.
                if (Equals(_refId, value))
                {
                    return;
                }
                _refId = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private string _typeFullName;

        [JsonIgnore]
        public string TypeFullName
        {
            get { return _typeFullName; }
            set
            {
                if (Equals(_typeFullName, value))
                {
                    return;
                }
                _typeFullName = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private ConfigParametersJson _parameters;

        [JsonIgnore]
        public ConfigParametersJson Parameters
        {
            get { return _parameters; }
            set
            {
                // Uses ConfigParametersJson value equality, so a new wrapper holding identical
                // JSON text does not count as a change.
                if (Equals(_parameters, value))
                {
                    return;
                }
                _parameters = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private TimeSpan _monitorInterval;

        [JsonIgnore]
        public TimeSpan MonitorInterval
        {
            get { return _monitorInterval; }
            // Example: changing from zero to 30 seconds moves ConfigRevision from 0 to 1; setting
            // 30 seconds again keeps it at 1.
            set
            {
                if (Equals(_monitorInterval, value))
                {
                    return;
                }
                _monitorInterval = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private TimeSpan _monitorTimeout = TimeSpan.FromMinutes(1);

        [JsonIgnore]
        public TimeSpan MonitorTimeout
        {
            get { return _monitorTimeout; }
            set
            {
                if (Equals(_monitorTimeout, value))
                {
                    return;
                }
                _monitorTimeout = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private bool _userDefined;

        [JsonIgnore]
        public bool UserDefined
        {
            get { return _userDefined; }
            set
            {
                if (Equals(_userDefined, value))
                {
                    return;
                }
                _userDefined = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private FacilityStatusEnum _preferredStatus;

        [JsonIgnore]
        public FacilityStatusEnum PreferredStatus
        {
            get { return _preferredStatus; }
            set
            {
                if (Equals(_preferredStatus, value))
                {
                    return;
                }
                _preferredStatus = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private bool _rollUpStatus;

        [JsonIgnore]
        public bool RollUpStatus
        {
            get { return _rollUpStatus; }
            set
            {
                if (Equals(_rollUpStatus, value))
                {
                    return;
                }
                _rollUpStatus = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private bool _disabled;

        [JsonIgnore]
        public bool Disabled
        {
            get { return _disabled; }
            set
            {
                if (Equals(_disabled, value))
                {
                    return;
                }
                _disabled = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        public ulong ConfigRevision { get; protected set; }

        [Newtonsoft.Json.JsonIgnore]
        public bool EnableEmailNotification
        {
            get { return _enableEmailNotification; }
            set
            {
                if (Equals(_enableEmailNotification, value))
                {
                    return;
                }
                _enableEmailNotification = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private bool _enableEmailNotification;

        /// <summary>
        /// Defaults are written straight to the fields, so a newly built config starts at
        /// ConfigRevision 0 with PreferredStatus Up, RollUpStatus and email notification on and
        /// Disabled off.
        /// </summary>
        public FacilityConfig()
        {
            _preferredStatus = FacilityStatusEnum.Up;
            _rollUpStatus = true;
            _disabled = false;
            _enableEmailNotification = true;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison")]
        public override bool Equals(object obj)
        {
            // Compares every configurable value, treating two null Parameters as equal;
            // ConfigRevision is left out, so two configs with the same settings but different
            // change counts are equal.
            var resource = obj as FacilityConfig;
            return resource != null
            && string.Equals(RefId, resource.RefId)
            && string.Equals(TypeFullName, resource.TypeFullName)
            && (ReferenceEquals(Parameters, resource.Parameters) || (Parameters != null && Parameters.Equals(resource.Parameters)))
            && MonitorInterval == resource.MonitorInterval
            && MonitorTimeout == resource.MonitorTimeout
            && UserDefined == resource.UserDefined
            && PreferredStatus == resource.PreferredStatus
            && RollUpStatus == resource.RollUpStatus
            && Disabled == resource.Disabled
            && EnableEmailNotification == resource.EnableEmailNotification;
        }

        public override int GetHashCode()
        {
            // RefId is part of Equals, so equal configs always get equal hashes; a null RefId
            // hashes to 0.
            return RefId == null ? 0 : RefId.GetHashCode();
        }

        public override string ToString()
        {
            // ConfigRevision is the eleventh argument, referenced as index 10 though it appears
            // second in the text.
            return StringExtensions.SafeFormat("FacilityConfig {{ RefId: '{0}', ConfigRevision: '{10}', TypeFullName: '{1}', Parameters: {{{2}}}, MonitorInterval: '{3}', MonitorTimeout: '{4}', UserDefined: {5}, PreferredStatus: '{6}', RollUpStatus: '{7}', Disabled: '{8}', EnableEmailNotification: '{9}' }}",
                  RefId, TypeFullName, Parameters, MonitorInterval, MonitorTimeout, UserDefined,
                  PreferredStatus, RollUpStatus, Disabled, EnableEmailNotification, ConfigRevision);
        }
    }
}

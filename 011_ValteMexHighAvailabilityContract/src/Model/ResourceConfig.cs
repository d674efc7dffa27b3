/*
 * Extends FacilityConfig with a start timeout, restart limits and the status preferred on standby,
 * each kept in a private serialized field behind a public property. A setter ignores a value equal
 * to the current one and otherwise raises the inherited ConfigRevision by one, so the revision
 * counts real changes. Serializers write the fields directly, because the properties carry
 * JsonIgnore and no DataMember, so deserializing does not go through the setters or bump
 * ConfigRevision.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Resource")]
    [Serializable]
    public class ResourceConfig : FacilityConfig
    {
        [DataMember]
        [JsonProperty]
        private TimeSpan _startTimeout = TimeSpan.FromMinutes(3);

        [JsonIgnore]
        public TimeSpan StartTimeout
        {
            get => _startTimeout;
            set
            {
                // Example: with the default three minutes, assigning three minutes again changes
                // nothing, while assigning five minutes stores it and raises ConfigRevision by
                // one.
                if (Equals(_startTimeout, value))
                {
                    return;
                }
                _startTimeout = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private int _maxRestarts;

        [JsonIgnore]
        public int MaxRestarts
        {
            get => _maxRestarts;
            set
            {
                if (Equals(_maxRestarts, value))
                {
                    return;
                }
                _maxRestarts = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private TimeSpan _restartCounterResetInterval = TimeSpan.Zero;

        [JsonIgnore]
        public TimeSpan RestartCounterResetInterval
        {
            get => _restartCounterResetInterval;
            set
            {
                if (Equals(_restartCounterResetInterval, value))
                {
                    return;
                }
                _restartCounterResetInterval = value;
                ConfigRevision++;
            }
        }

        [DataMember]
        [JsonProperty]
        private FacilityStatusEnum _preferredStatusOnStandBy = FacilityStatusEnum.NotRunning;

        [JsonIgnore]
        public FacilityStatusEnum PreferredStatusOnStandBy
        {
            get => _preferredStatusOnStandBy;
            set
            {
                if (Equals(_preferredStatusOnStandBy, value))
                {
                    return;
                }

                _preferredStatusOnStandBy = value;
                ConfigRevision++;
            }
        }

        public override string ToString()
        {
            return $"ResourceConfig {{ StartTimeout: '{StartTimeout}', MaxRestarts: {MaxRestarts}, RestartCounterResetInterval: {RestartCounterResetInterval}, PreferredStatusOnStandBy: {PreferredStatusOnStandBy} {base.ToString()} }}";
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((ResourceConfig)obj);
        }

        protected bool Equals(ResourceConfig other)
        {
            // The field comparison runs only after the base comparison, and GetHashCode below
            // mixes in the same fields so equal configs hash alike.
            return base.Equals(other)
                   && _startTimeout.Equals(other._startTimeout)
                   && _maxRestarts == other._maxRestarts
                   && _restartCounterResetInterval.Equals(other._restartCounterResetInterval);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = base.GetHashCode();
                // Each step multiplies by 397 and XORs in the next field inside unchecked, so
                // overflow wraps instead of throwing.
                hashCode = (hashCode * 397) ^ _startTimeout.GetHashCode();
                hashCode = (hashCode * 397) ^ _maxRestarts;
                hashCode = (hashCode * 397) ^ _restartCounterResetInterval.GetHashCode();
                return hashCode;
            }
        }
    }
}

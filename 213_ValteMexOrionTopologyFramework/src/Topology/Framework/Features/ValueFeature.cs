using System;
using System.Collections.Generic;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.Orion.Topology.Framework.Features
{
    /// <summary>
    /// A feature that is one value: equal when the values are equal.
    /// </summary>
    public abstract class ValueFeature<TSelf, TValue> : IFeature, IGetHash, IEquatable<TSelf> where TSelf : ValueFeature<TSelf, TValue>
    {
        protected ValueFeature(TValue value)
        {
            Value = value;
        }

        public TValue Value { get; private set; }

        public abstract int FeatureID { get; }

        public bool Equals(TSelf other)
        {
            return other != null && EqualityComparer<TValue>.Default.Equals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TSelf);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public int GetHash()
        {
            return GetHashCode();
        }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }

    /// <summary>
    /// The node's id in the map store.
    /// </summary>
    public sealed class NodeID : ValueFeature<NodeID, int>
    {
        private NodeID(int value) : base(value)
        {
        }

        public override int FeatureID => Features.FeatureID.NODE_ID;

        /// <summary>
        /// Null below -1 (-1 marks a node that has no stored id yet).
        /// </summary>
        public static NodeID TryCreate(int value)
        {
            return value < -1 ? null : new NodeID(value);
        }
    }

    /// <summary>
    /// The node's system name (sysName, LLDP system name).
    /// </summary>
    public sealed class Sysname : ValueFeature<Sysname, string>
    {
        private Sysname(string value) : base(value)
        {
        }

        public override int FeatureID => Features.FeatureID.NODE_SYSTEM_NAME;

        /// <summary>
        /// Null for an empty name; names compare without case.
        /// </summary>
        public static Sysname TryCreate(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : new Sysname(value.Trim().ToLowerInvariant());
        }

        public static Common.IValidator<Sysname> CreateValidatorByLength(int minLength)
        {
            return new Common.Validator<Sysname>(name => name.Value.Length >= minLength);
        }
    }

    /// <summary>
    /// The node's system description.
    /// </summary>
    public sealed class SysDescription : ValueFeature<SysDescription, string>
    {
        private SysDescription(string value) : base(value)
        {
        }

        public override int FeatureID => Features.FeatureID.NODE_SYSTEM_DESCRIPTION;

        public static SysDescription TryCreate(string value)
        {
            return string.IsNullOrEmpty(value) ? null : new SysDescription(value);
        }
    }

    /// <summary>
    /// The device id a node announces by CDP.
    /// </summary>
    public sealed class CdpDeviceID : ValueFeature<CdpDeviceID, string>
    {
        private CdpDeviceID(string value) : base(value)
        {
        }

        public override int FeatureID => Features.FeatureID.NODE_CDP_DEVICE_ID;

        public static CdpDeviceID TryCreate(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : new CdpDeviceID(value.Trim());
        }

        public static Common.IValidator<CdpDeviceID> CreateValidatorByLength(int minLength)
        {
            return new Common.Validator<CdpDeviceID>(id => id.Value.Length >= minLength);
        }
    }

    /// <summary>
    /// The spanning tree bridge id of a switch.
    /// </summary>
    public sealed class StpBridgeID : ValueFeature<StpBridgeID, string>
    {
        private StpBridgeID(string value) : base(value)
        {
        }

        public override int FeatureID => Features.FeatureID.NODE_STP_BRIDGE_ID;

        public static StpBridgeID TryCreate(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : new StpBridgeID(value.Trim().ToUpperInvariant());
        }
    }

    /// <summary>
    /// An interface index (ifIndex), 1 and up.
    /// </summary>
    public sealed class IfIndex : IEquatable<IfIndex>
    {
        private IfIndex(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }

        public static IfIndex TryCreate(int value)
        {
            return value > 0 ? new IfIndex(value) : null;
        }

        public static IfIndex TryCreate(int? value)
        {
            return value.HasValue ? TryCreate(value.Value) : null;
        }

        public bool Equals(IfIndex other)
        {
            return other != null && other.Value == Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IfIndex);
        }

        public override int GetHashCode()
        {
            return Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// An interface name (ifName, ifDescr, a neighbour's port id).
    /// </summary>
    public sealed class IfName : IEquatable<IfName>
    {
        private IfName(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }

        public static IfName TryCreate(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : new IfName(value.Trim());
        }

        public bool Equals(IfName other)
        {
            return other != null && string.Equals(other.Value, Value, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IfName);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Value);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}

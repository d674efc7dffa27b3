using System;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// Identifier of a node inside one topology calculation.
    /// </summary>
    public sealed class NID : IEquatable<NID>
    {
        public NID(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }

        public bool Equals(NID other)
        {
            return other != null && other.Value == Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NID);
        }

        public override int GetHashCode()
        {
            return Value;
        }

        public static bool operator ==(NID a, NID b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(NID a, NID b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}

/*
 * Enum-like class for NTA update query types, made of a fixed set of static instances that each
 * carry an integer code and a description. Codes convert implicitly to int and back by explicit
 * cast. ToString returns the description. A product-prefixed full string round-trips through
 * ToFullString and FromFullString.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Netflow.Common
{
    public class NetflowUpdateQueryType
    {
        public const string ProductName = "NTA";

        public static readonly NetflowUpdateQueryType Unknown = new NetflowUpdateQueryType(-1, "Unknown");
        public static readonly NetflowUpdateQueryType Applications = new NetflowUpdateQueryType(1, "Applications");
        public static readonly NetflowUpdateQueryType IPGroups = new NetflowUpdateQueryType(2, "IP Groups");
        public static readonly NetflowUpdateQueryType Sources = new NetflowUpdateQueryType(3, "Netflow Sources");

        private readonly int value;
        private readonly string description;

        protected NetflowUpdateQueryType(int value, string description)
        {
            this.value = value;
            this.description = description;
        }

        /// <summary>
        /// Declared after the four instances because static fields initialize in text order;
        /// declared earlier, the array would hold nulls.
        /// </summary>
        public static readonly NetflowUpdateQueryType[] AllTypes =
        {
            Unknown, Applications, IPGroups, Sources
        };

        /// <summary>
        /// Maps each code to its description, e.g. 2 → "IP Groups". It is built through the
        /// implicit int conversion and ToString.
        /// </summary>
        public static readonly Dictionary<int, string> AllTypesMap = AllTypes.ToDictionary(i => (int)i, i => i.ToString());

        public static implicit operator int(NetflowUpdateQueryType type)
        {
            return type.value;
        }

        /// <summary>
        /// Codes outside -1, 1, 2 and 3, such as 0, throw ArgumentOutOfRangeException.
        /// </summary>
        public static explicit operator NetflowUpdateQueryType(int type)
        {
            switch (type)
            {
                case -1: return Unknown;
                case 1: return Applications;
                case 2: return IPGroups;
                case 3: return Sources;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(type), type, "Parameter of UpdateQueryType enum has a value not supported by NetflowUpdateQueryType enum.");
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An instance of a derived type never equals a base instance, even with the same code.
            if (obj.GetType() != GetType())
                return false;

            return value == ((NetflowUpdateQueryType)obj).value;
        }

        public override int GetHashCode()
        {
            return value;
        }

        public override string ToString()
        {
            return description;
        }

        public string ToFullString()
        {
            // For example, Sources gives "NTA-Netflow Sources".
            return $"{ProductName}-{description}";
        }

        public static NetflowUpdateQueryType FromFullString(string desc)
        {
            // Matching ignores case, so "nta-ip groups" returns IPGroups; an unknown string
            // returns null.
            return AllTypes.FirstOrDefault(t => string.Equals($"{ProductName}-{t.description}", desc, System.StringComparison.InvariantCultureIgnoreCase));
        }
    }
}

/*
 * Immutable value naming an SQL aggregation: an identifier plus IsDerived and IsRanked flags. The
 * fixed set of values is exposed as static properties, and LookupByName maps lower-cased names to
 * six of them. Equality, the operators and the hash all use Identifier and IsDerived only, which
 * keeps Avg and AvgMinMax distinct although both use "AVG".
 */
using System;

namespace ValteMex.Database.Shared.Models
{
    public struct AggregationMethod : IEquatable<AggregationMethod>
    {
        private AggregationMethod(string identifier, bool derived, bool ranked)
        {
            Identifier = identifier;
            IsDerived = derived;
            IsRanked = ranked;
        }  

        public string Identifier { get; }

        public bool IsDerived { get; }
        public bool IsRanked { get; }

        public static AggregationMethod Min { get; } = new AggregationMethod("MIN", false, false);
        public static AggregationMethod Max { get; } = new AggregationMethod("MAX", false, false);
        public static AggregationMethod Sum { get; } = new AggregationMethod("SUM", false, false);
        public static AggregationMethod AvgMinMax { get; } = new AggregationMethod("AVG", true, false);
        public static AggregationMethod Avg { get; } = new AggregationMethod("AVG", false, false);
        public static AggregationMethod None { get; } = new AggregationMethod("NONE", false, false);
        public static AggregationMethod First { get; } = new AggregationMethod("FIRST", false, true);
        public static AggregationMethod Last { get; } = new AggregationMethod("LAST", false, true);

        /// <summary>
        /// Matching is case-insensitive: "AvgMinMax" lowers to "avgminmax" and returns AvgMinMax.
        /// First and Last have no case here and cannot be obtained by name, any other text throws
        /// InvalidOperationException, and a null argument fails at ToLower.
        /// </summary>
        public static AggregationMethod LookupByName(string aggregationMethod)
        {
            switch (aggregationMethod.ToLower())
            {
                case "max":
                    return Max;
                case "min":
                    return Min;
                case "sum":
                    return Sum;
                case "avgminmax":
                    return AvgMinMax;
                case "avg":
                    return Avg;
                case "none":
                    return None;
                default:
                    throw new InvalidOperationException("unknown aggregationMethod " + aggregationMethod);
            }
        }

        public bool Equals(AggregationMethod other)
        {
            // IsRanked is not compared, so two values that differ only in IsRanked are equal; Avg
            // and AvgMinMax are unequal because IsDerived differs.
            return string.Equals(Identifier, other.Identifier) && IsDerived == other.IsDerived;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj is AggregationMethod)
            {
                AggregationMethod other = (AggregationMethod)obj;
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Combines the same two fields as Equals, so values that are equal always hash alike.
            return (Identifier.GetHashCode()*397) ^ IsDerived.GetHashCode();
        }

        public static bool operator ==(AggregationMethod x, AggregationMethod y)
        {
            // Uses the same fields as Equals, keeping == and Equals in agreement.
            return x.Identifier == y.Identifier && x.IsDerived == y.IsDerived;
        }

        public static bool operator !=(AggregationMethod x, AggregationMethod y)
        {
            return !(x == y);
        }
    }
}

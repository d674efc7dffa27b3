/*
 * Decides whether two property references denote the same property by their structure, not by
 * instance identity, through the shared Instance comparer. Two references match when their kind
 * and parent agree. After that the kind decides what else must match: the property, the subquery
 * target, or for computed expressions their identity alone. The hash mixes kind, parent and
 * property with a multiplier of 31.
 */
using System;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    internal class SymbolicPropertyRefComparer : IEqualityComparer<PropertyRef>
    {
        public static readonly SymbolicPropertyRefComparer Instance = new SymbolicPropertyRefComparer();

        private SymbolicPropertyRefComparer()
        {
        }

        public bool Equals(PropertyRef x, PropertyRef y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            if (x.Kind != y.Kind)
            {
                return false;
            }

            // Parents must match as well, so the same property under different parents is treated
            // as a different reference.
            if (!Equals(x.Parent, y.Parent))
            {
                return false;
            }

            switch (x.Kind)
            {
                case PropertyRefKind.ConceptualProperty:
                case PropertyRefKind.StorageColumn:
                    return x.Property == null ? y.Property == null : x.Property.Equals(y.Property);
                case PropertyRefKind.ComputedExpression:
                    // Computed expressions have no structural identity; identical instances
                    // already returned true above, so two distinct instances are never equal.
                    return ReferenceEquals(x, y);
                case PropertyRefKind.SubQuery:
                    return Equals(((SubQueryPropertyRef) x).TargetPropertyRef, ((SubQueryPropertyRef) y).TargetPropertyRef);
                default:
                    // Any kind not listed throws instead of being compared.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public int GetHashCode(PropertyRef obj)
        {
            var hash = (int) obj.Kind;

            if (obj.Parent != null)
            {
                hash = hash*31 + obj.Parent.GetHashCode();
            }

            if (obj.Property != null)
            {
                hash = hash*31 + obj.Property.GetHashCode();
            }

            return hash;
        }
    }
}

/*
 * Wraps a '|'-separated reference string held in Data, such as "Nodes|Caption". Entity, property
 * and navigation parts are read by splitting Data on each access. Equality and hashing use only
 * the first two parts and ignore case. FieldRefComparerFull compares the whole string with case,
 * so "Nodes|Caption|x" and "nodes|caption" are equal as FieldRefs but differ under the full
 * comparer. Implicit conversions to and from string let references be passed as plain text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ValteMex.Reporting.Models.Selection
{
    /// <summary>
    /// Reference to a field in format EntityName|PropertyName, optionally followed by further parts
    /// </summary>
    [DataContract]
    public sealed class FieldRef : IEquatable<FieldRef>
    {
        private const string separator = "|";

        /// <summary>
        /// A shared comparer instance for collections keyed by the complete reference text.
        /// </summary>
        public static readonly FieldRefComparerFull FieldRefComparerFull = new FieldRefComparerFull();

        public FieldRef() { }

        public FieldRef(string fieldRefId)
        {
            if (string.IsNullOrEmpty(fieldRefId))
                throw new ArgumentNullException("fieldRefId");
            Data = fieldRefId;
        }

        /// <summary>
        /// ("Nodes", "Caption", "Path") yields "Nodes|Caption|Path". With no optional parts the
        /// result is "Nodes|Caption".
        /// </summary>
        public FieldRef(string entityName, string propertyName, params string[] optional)
        {
            if (string.IsNullOrEmpty(entityName))
                throw new ArgumentNullException("swisEntityName");
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("swisPropertyName");
            Data = string.Join(separator, entityName, propertyName);
            if (optional.Length != 0)
                Data = Data + separator + string.Join(separator, optional);
        }

        [DataMember]
        public string Data { get; set; }

        [JsonProperty]
        public string EntityName
        {
            get { return Parts(1)[0]; }
        }

        public string ParentEntityName { get; set; }

        [JsonProperty]
        public string PropertyName
        {
            // Throws ArgumentException when Data has fewer than two parts, for example "Nodes".
            get { return Parts(2)[1]; }
        }

        public string NavigationPath
        {
            // Returns only the third part. For "A|B|C|D" it gives "C".
            get { return Length < 3 ? null : Parts(3)[2]; }
        }

        public int Length
        {
            // Split needs Data to be non-null. An empty Data counts as one part.
            get { return Data.Split(separator[0]).Length; }
        }

        /// <summary>
        /// Returns every part, not just requiredParts of them. The argument only sets the minimum
        /// count that must exist.
        /// </summary>
        public string[] Parts(int requiredParts)
        {
            if (string.IsNullOrEmpty(Data))
                throw new ArgumentException("Not enought parts");
            var parts = Data.Split(separator[0]);
            if (parts.Length < requiredParts)
                throw new ArgumentException(string.Format("Not enought parts in {0}", Data));
            return parts;
        }

        /// <summary>
        /// Returns false when exactly one side is null. Parts after the property are not compared.
        /// </summary>
        private static bool InnerEquals(FieldRef left, FieldRef right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return false;
            return string.Equals(left.EntityName, right.EntityName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(left.PropertyName, right.PropertyName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Defined as the negation of !=, so both operators share one set of null and reference
        /// rules.
        /// </summary>
        public static bool operator ==(FieldRef left, FieldRef right)
        {
            return !(left != right);
        }

        public static bool operator !=(FieldRef left, FieldRef right)
        {
            if (ReferenceEquals(left, right))
                return false;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return true;
            return !InnerEquals(left, right);
        }

        /// <summary>
        /// Null maps to null in both directions. An empty string passed to the string-to-FieldRef
        /// conversion throws from the constructor.
        /// </summary>
        public static implicit operator string(FieldRef fieldRef)
        {
            return fieldRef != null ? fieldRef.Data : null;
        }

        public static implicit operator FieldRef(string fieldRefId)
        {
            return fieldRefId == null ? null : new FieldRef(fieldRefId);
        }

        public bool Equals(FieldRef other)
        {
            return !ReferenceEquals(other, null) && (ReferenceEquals(this, other) || InnerEquals(this, other));
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            var other = obj as FieldRef;
            // A string is turned into a FieldRef before comparing, so a FieldRef equals
            // "nodes|caption" when its entity and property match. Another object type leaves other
            // null, and the result is false.
            if (other == null && obj is string)
                other = new FieldRef((string)obj);
            return InnerEquals(this, other);
        }

        public override int GetHashCode()
        {
            // Rebuilds the reference from entity and property only so that it agrees with Equals;
            // the hash ignores case, as Equals does.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(new FieldRef(EntityName, PropertyName).Data);
        }

        public override string ToString()
        {
            return Data;
        }
    }

    /// <summary>
    /// Compares field references by their complete data
    /// </summary>
    public class FieldRefComparerFull : IEqualityComparer<FieldRef>
    {
        /// <summary>
        /// Exact, case-sensitive comparison of the whole reference, so extra parts and letter case
        /// count.
        /// </summary>
        public bool Equals(FieldRef x, FieldRef y)
        {
            return string.Equals(x.Data, y.Data);
        }

        public int GetHashCode(FieldRef obj)
        {
            return obj.Data.GetHashCode();
        }
    }
}

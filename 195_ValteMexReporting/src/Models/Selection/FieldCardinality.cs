/*
 * Holds the minimum and maximum cardinality of a relation. It is built from enum values or from
 * text read by Parse. The setters are private, so Min and Max are set only by the constructors or
 * by deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Selection
{
    [DataContract]
    public class FieldCardinality
    {
        /// <summary>
        /// Minimom cardinality
        /// </summary>
        [DataMember]
        public CardinalityType Min { get; private set; }

        /// <summary>
        /// Maximum cardinality. *=infinity
        /// </summary>
        [DataMember]
        public CardinalityType Max { get; private set; }

        public FieldCardinality() { }
        public FieldCardinality(string min, string max)
            : this(Parse(min), Parse(max))
        { }
        public FieldCardinality(CardinalityType min, CardinalityType max) 
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Only the first character is read. "0" gives Zero, "1" gives Single and "*" gives Many,
        /// so "1..*" parses as Single. Null or empty input throws ArgumentNullException.
        /// </summary>
        public static CardinalityType Parse(string cardinality)
        {
            if (string.IsNullOrEmpty(cardinality))
                throw new ArgumentNullException(cardinality);
            else if (cardinality[0] == '0')
                return CardinalityType.Zero;
            else if (cardinality[0] == '1')
                return CardinalityType.Single;
            else if (cardinality[0] == '*')
                return CardinalityType.Many;
            // Reached for any other first character, such as "n".
            throw new NotSupportedException("Unknown cardinality " + cardinality);
        }

        public override string ToString()
        {
            // For example, (Zero, Many) prints as "Zero - Many".
            return string.Format("{0} - {1}", Min, Max);
        }
    }
}

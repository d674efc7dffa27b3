using System;

namespace ValteMex.Data.Entity.SchemaModel
{
	/// <summary>
	/// Holds extensions methods for <see cref="Cardinality"/> enumeration.
	/// </summary>
	public static class CardinalityExtensions
	{
		/// <summary>
		/// Gets a value indicating if is one or many.
		/// </summary>
		/// <param name="cardinality">The cardinality.</param>
		/// <returns><c>true</c> if is one or many; otherwise, <c>false</c>.</returns>
		public static bool AtLeastOne (this Cardinality cardinality)
		{
			// True for One and OneToMany only.
			return cardinality == Cardinality.One || cardinality == Cardinality.OneToMany;
		}

		/// <summary>
		/// Gets a value indicating if is zero or one.
		/// </summary>
		/// <param name="cardinality">The cardinality.</param>
		/// <returns><c>true</c> if is zero or one; otherwise, <c>false</c>.</returns>
		public static bool AtMostOne (this Cardinality cardinality)
		{
			return cardinality == Cardinality.One || cardinality == Cardinality.ZeroOrOne;
		}

        /// <summary>
        /// Serializes cardinality as a value of <see cref="string"/> for use in <see cref="Cardinality.One"/>, <see cref="Cardinality.ZeroOrOne"/>
        /// <see cref="Cardinality.OneToMany"/>, <see cref="Cardinality.ZeroToMany"/> attributes.
        /// </summary>
        public static string SerializeCardinality(this Cardinality cardinality)
        {
            // Throws for any value outside the four known cardinalities.
            switch (cardinality)
            {
                case Cardinality.ZeroOrOne:
                    return "0..1";
                case Cardinality.One:
                    return "1";
                case Cardinality.ZeroToMany:
                    return "*";
                case Cardinality.OneToMany:
                    return "1..*";
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Tries to parse the text as the string representation of <see cref="Cardinality.One"/>, <see cref="Cardinality.ZeroOrOne"/>
        /// <see cref="Cardinality.OneToMany"/>, <see cref="Cardinality.ZeroToMany"/> attributes value.
        /// </summary>
        public static bool TryParseCardinality(this string text, out Cardinality cardinality)
        {
            // Matching is exact and case sensitive. Both "*" and "0..*" parse to ZeroToMany, while
            // serializing always writes "*".
            switch (text)
            {
                case "0..1":
                    cardinality = Cardinality.ZeroOrOne;
                    break;
                case "*":
                case "0..*":
                    cardinality = Cardinality.ZeroToMany;
                    break;
                case "1":
                    cardinality = Cardinality.One;
                    break;
                case "1..*":
                    cardinality = Cardinality.OneToMany;
                    break;;
                default:
                    // On failure the out value is still set to ZeroOrOne, but callers must go by
                    // the returned bool.
                    cardinality = Cardinality.ZeroOrOne;
                    return false;
            }
            
            return true;
        }

    }
}

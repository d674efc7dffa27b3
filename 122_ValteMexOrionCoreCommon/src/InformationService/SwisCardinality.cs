/*
 * Holds the Min and Max cardinality of one relation end, built from enum values or from strings
 * such as "0", "1" or "*" that Parse maps.
 */
using System;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public sealed class SwisCardinality
	{
		public SwisCardinalityType Min { get; private set; }
		public SwisCardinalityType Max { get; private set; }

		/// <summary>
		/// Leaves both ends at Zero, the enum default.
		/// </summary>
		public SwisCardinality()
		{
		}

		public SwisCardinality(string min, string max) : this(Parse(min), Parse(max))
		{
		}

		public SwisCardinality(SwisCardinalityType min, SwisCardinalityType max)
		{
			Min = min;
			Max = max;
		}

		public static SwisCardinalityType Parse(string cardinality)
		{
			if (string.IsNullOrEmpty(cardinality)) throw new ArgumentNullException("cardinality");

			// Only the first character counts, so "1..*" gives Single; any other leading character
			// throws NotSupportedException.
			switch (cardinality[0])
			{
				case '0':
					return SwisCardinalityType.Zero;
				case '1':
					return SwisCardinalityType.Single;
				case '*':
					return SwisCardinalityType.Many;
			}

			throw new NotSupportedException("Unknown cardinality " + cardinality);
		}

		public override string ToString()
		{
			// Prints the enum names, for example "Single..Many".
			return string.Format("{0}..{1}", Min, Max);
		}
	}
}

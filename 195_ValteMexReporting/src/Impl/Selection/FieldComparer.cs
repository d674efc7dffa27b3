using System;
using System.Collections.Generic;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Selection
{
    /// <summary>
    /// Comparator of two <see cref="Field"/>s
    /// </summary>
    public class FieldComparer : IEqualityComparer<Field>
    {
        /// <summary>
        /// Tests whether two fields are equal based just on the <see cref="Field.RefID"/> property
        /// </summary>
        /// <param name="x">Left-side field to test</param>
        /// <param name="y">Right-side field to test</param>
        /// <returns>True if field has same refid</returns>
        public bool Equals(Field x, Field y)
        {
            // RefIDs are compared case-sensitively here, while GetHashCode ignores case. This
            // still keeps the hash contract, since fields equal under this test also hash alike.
            return string.Equals((string)x.RefID, (string)y.RefID);
        }

        /// <summary>
        /// Gets a hash code for a field based on the <see cref="Field.RefID"/> property
        /// </summary>
        /// <param name="obj">The field to compute the hash for</param>
        /// <returns>A hash for the specified field</returns>
        public int GetHashCode(Field obj)
        {
            // A null RefID hashes as an empty string, but Equals casts without a null check.
            int result = StringComparer.OrdinalIgnoreCase.GetHashCode((string)(obj.RefID ?? (FieldRef)string.Empty));
            // Flipping the low bit does not change which fields collide; it only shifts every hash
            // by the same amount.
            result ^= 1;
            return result;
        }
    }
}

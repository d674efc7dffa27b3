/*
 * Holds a list of version ranges, each given as a lower and an upper bound, where a null bound
 * means that side is open. The class can parse the list from a comma-separated string and write it
 * back in the same form. It can also test whether a version falls inside any range and check
 * whether the ranges are ordered or overlap. IsOverlapping only works on ordered ranges, so
 * IsOrdered acts as its precondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ValteMex.ReleaseManagement.Model.JsonConverters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>
    /// Models a list of supported verstion ranges
    /// </summary>
    [Serializable]
    [DataContract]
    [JsonConverter(typeof(VersionRangeConverter))]
    public class VersionRange
    {
        [DataMember]
        public List<Tuple<Version, Version>> Ranges { get; set; }

        public VersionRange() => Ranges = new List<Tuple<Version, Version>>();

        /// <summary>
        /// Both bounds are inclusive. For the ranges 1.0-2.0 and 3.0-, version 2.0 and version 5.0
        /// both match but 2.5 does not. An empty list never matches.
        /// </summary>
        public bool IsInRange(Version version) => Ranges.Any(r => (r.Item1 == null || r.Item1 <= version) && (r.Item2 == null || version <= r.Item2));

        /// <summary>
        /// Checks if any of the range values are open (null)
        /// </summary>
        /// <returns>true if the range has open end</returns>
        public bool HasOpenRange()
        {
            if (this.Ranges != null && this.Ranges.Count > 0)
            {
                return this.Ranges.Any(r => r.Item1 == null || r.Item2 == null);
            }
            else
            {
                return false;
            }
        }

        public bool IsOrdered()
        {
            if (this.Ranges != null && this.Ranges.Count > 0)
            {
                // Two checks must both pass. Every closed range must have its lower bound at or
                // below its upper bound, and the list must already be sorted by lower bound, with
                // a null lower bound sorting as 0.0. OrderBy is stable, so ranges with equal lower
                // bounds keep their order. For example, 3.0-4.0 followed by 1.0-2.0 fails.
                return this.Ranges.Where(r => r.Item1 != null && r.Item2 != null).All(r => r.Item1 <= r.Item2) && this.Ranges.SequenceEqual(this.Ranges.OrderBy(r => r.Item1 ?? new Version(0, 0)));
            }
            else
            {
                return true;
            }
        }

        public bool IsOverlapping()
        {
            if (!this.IsOrdered())
            {
                throw new InvalidOperationException("Ranges must be ordered.");
            }

            // Ranges are compared in adjacent pairs. Any open bound between neighbours counts as
            // an overlap. Bounds that only touch, as in 1.0-2.0 followed by 2.0-3.0, do not count,
            // since the test is a strict greater-than.
            for (int i = 1; this.Ranges != null && i < this.Ranges.Count; ++i)
            {
                var x = this.Ranges[i - 1].Item2;
                var y = this.Ranges[i].Item1;
                if (x == null || y == null || x > y)
                {
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            if (this.Ranges == null || this.Ranges.Count == 0)
            {
                return string.Empty;
            }
            else
            {
                // A range whose two bounds are equal is printed once, for example 1.2 instead of
                // 1.2-1.2. An open bound prints as empty, as in "-2.0" or "3.0-".
                IEnumerable<string> ranges = this.Ranges.Select(r => string.Format(r.Item1 == r.Item2 ? "{0}" : "{0}-{1}", r.Item1 != null ? r.Item1.ToString() : string.Empty, r.Item2 != null ? r.Item2.ToString() : string.Empty));
                return string.Join(",", ranges);
            }
        }

        /// <summary>
        /// Only the list is new; the tuples and versions are shared, which is harmless because both
        /// are immutable.
        /// </summary>
        public VersionRange Clone() => new VersionRange { Ranges = this.Ranges?.ToList() };

        /// <summary>
        /// Converts string in format 'version1-version2,version3-version4' to VersionRange
        /// </summary>
        /// <param name="versionRangeString">source string</param>
        /// <returns></returns>
        public static VersionRange FromString(string versionRangeString)
        {
            VersionRange versionRange = new VersionRange();
            if (!string.IsNullOrWhiteSpace(versionRangeString))
            {
                // Empty segments are dropped. The input "1.0-2.0,3.0" gives the ranges (1.0, 2.0)
                // and (3.0, 3.0).
                versionRange.Ranges.AddRange(versionRangeString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => ToRange(r)));
            }

            return versionRange;
        }

        private static Tuple<Version, Version> ToRange(string text)
        {
            var parts = text.Split('-');
            string left = parts[0];
            // A single version such as "3.0" becomes a range whose lower and upper bounds are both
            // 3.0. A blank side becomes null, so "1.0-" is open at the top. Any text after a
            // second dash is ignored, and malformed versions throw from the Version constructor.
            string right = parts.Length > 1 ? parts[1] : parts[0];
            return new Tuple<Version, Version>(string.IsNullOrWhiteSpace(left) ? null : new Version(left), string.IsNullOrWhiteSpace(right) ? null : new Version(right));
        }
    }
}

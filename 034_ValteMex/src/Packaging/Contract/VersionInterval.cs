/*
 * Represents a version range with optional bounds, each bound inclusive or exclusive; a null bound
 * means unbounded on that side. Parse reads the bracket notation that ToText writes, the
 * constructor rejects reversed or empty ranges, and Contains tests a version against the bounds.
 */
namespace ValteMex.Packaging.Contract
{
    using System;

    /// <summary>
    /// Version lower and upper bound.
    /// </summary>
    public sealed class VersionInterval : IEquatable<VersionInterval>
    {
        public bool StartIncluded { get; private set; }

        public bool EndIncluded { get; private set; }

        public Version StartVersion { get; private set; }

        public Version EndVersion { get; private set; }

        /// <summary>
        /// Reads the form ToText writes: "[" or "(", the start version or nothing, a comma, the end
        /// version or nothing, "]" or ")". Example: "[1.0,2.0)". Other text throws FormatException.
        /// </summary>
        public static VersionInterval Parse(string interval)
        {
            // Null input becomes empty text and then fails the length check, so it throws
            // FormatException instead of NullReferenceException.
            var text = interval == null ? string.Empty : interval.Trim();
            var comma = text.IndexOf(',');
            // The shortest accepted text is "[,]", which has both bounds open-ended and contains
            // every version.
            if (text.Length < 3 || comma < 0 || "[(".IndexOf(text[0]) < 0 || "])".IndexOf(text[text.Length - 1]) < 0)
            {
                throw new FormatException("Invalid version interval: " + interval);
            }

            // Trace of "(,3.0]": the comma is at index 1, so start is Substring(1, 0), which is
            // empty and gives null. End is Substring(2, 6 - 1 - 2 = 3), which is "3.0". A second
            // comma is left in end, where Version.Parse throws.
            var start = text.Substring(1, comma - 1).Trim();
            var end = text.Substring(comma + 1, text.Length - comma - 2).Trim();
            return new VersionInterval(
                start.Length == 0 ? null : Version.Parse(start),
                end.Length == 0 ? null : Version.Parse(end),
                text[0] == '[',
                text[text.Length - 1] == ']');
        }

        /// <summary>
        /// From the given version on, with no upper bound: [start,).
        /// </summary>
        public VersionInterval(Version start) : this(start, null, true, false)
        {
        }

        /// <summary>
        /// The order and emptiness checks run only when both bounds are set. [1.0,1.0] holds one
        /// version, (1.0,1.0] throws ArgumentException, and [2.0,1.0] throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public VersionInterval(Version start, Version end, bool startIncluded, bool endIncluded)
        {
            if (start != null && end != null)
            {
                if (start > end)
                {
                    throw new ArgumentOutOfRangeException("Start must be less or equal to end.");
                }

                if (start == end && (!startIncluded || !endIncluded))
                {
                    throw new ArgumentException("Empty interval is not allowed.");
                }
            }

            StartVersion = start;
            EndVersion = end;
            StartIncluded = startIncluded;
            EndIncluded = endIncluded;
        }

        /// <summary>
        /// One branch per pair of inclusion flags. For [1.0,2.0), the versions 1.0 and 1.5 give
        /// true and 2.0 gives false. Version treats missing parts as lower, so 1.0 &lt; 1.0.0 and
        /// 2.0 lies inside (1.0.0,2.0].
        /// </summary>
        public bool Contains(Version version)
        {
            var start = StartVersion;
            var end = EndVersion;

            bool left, right;
            if (StartIncluded)
            {
                if (EndIncluded)
                {
                    left = start == null || start <= version;
                    right = end == null || version <= end;
                    return left && right;
                }

                left = start == null || start <= version;
                right = end == null || version < end;
                return left && right;
            }

            if (EndIncluded)
            {
                left = start == null || start < version;
                right = end == null || version <= end;
                return left && right;
            }

            left = start == null || start < version;
            right = end == null || version < end;
            return left && right;
        }

        /// <summary>
        /// Converts this version interval back to string.
        /// </summary>
        /// <returns>Example "[1.0,)".</returns>
        public string ToText()
        {
            // Version.ToString prints only the parts that were set, so Parse(ToText()) gives back
            // equal bounds.
            return string.Empty
                + (StartIncluded ? "[" : "(")
                + (StartVersion != null ? StartVersion.ToString() : string.Empty)
                + ","
                + (EndVersion != null ? EndVersion.ToString() : string.Empty)
                + (EndIncluded ? "]" : ")");
        }

        #region IEquatable

        /// <summary>
        /// A null bound matches only a null bound; set bounds are compared with Version.Equals.
        /// </summary>
        public bool Equals(VersionInterval other)
        {
            if (other == null)
            {
                return false;
            }

            return (StartIncluded == other.StartIncluded)
                && (EndIncluded == other.EndIncluded)
                && ((StartVersion == null && other.StartVersion == null) || (StartVersion != null && StartVersion.Equals(other.StartVersion)))
                && ((EndVersion == null && other.EndVersion == null) || (EndVersion != null && EndVersion.Equals(other.EndVersion)));
        }

        public override string ToString()
        {
            return ToText();
        }

        public override bool Equals(object obj)
        {
            // The as cast turns a null or non-interval object into null, which the typed Equals
            // answers with false.
            return Equals(obj as VersionInterval);
        }

        /// <summary>
        /// Hashes the start bound, or the end bound when start is null, so equal intervals always
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if (StartVersion != null)
            {
                return StartVersion.GetHashCode();
            }

            if (EndVersion != null)
            {
                return EndVersion.GetHashCode();
            }

            return 0;
        }

        #endregion
    }
}

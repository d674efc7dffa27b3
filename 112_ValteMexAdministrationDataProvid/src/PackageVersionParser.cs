/*
 * Turns a comma-separated list of "id:version" entries into version ranges, one range per entry. A
 * "*" or a missing dotted part widens the range. Parse splits and trims each entry, then calls
 * GetVersion twice on the same parts: once filling open parts with 0 for the lower bound, and once
 * with int.MaxValue for the upper bound. ParseVersionNumber decides, position by position, whether
 * a part is open. Parse is an iterator, so nothing runs until the result is enumerated, including
 * the blank check and any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders
{
    public class PackageVersionParser : IPackageVersionParser
    {
        private const string VersionWildcard = "*";

        public IEnumerable<PackageVersionRange> Parse(string pattern)
        {
            if (string.IsNullOrWhiteSpace(pattern))
            {
                yield break;
            }

            // Each entry must contain a colon. The id is only the text before the first colon, and
            // the version is only the text between the first and second colons.
            var packageStringArray =
                pattern.Split(',').Select(p => p.Trim().Split(':'));

            foreach (var parts in packageStringArray)
            {
                var id = parts[0].Trim();
                var version = parts[1].Trim();
                var versionParts = version.Split('.');
                Version minVersion;
                Version maxVersion;

                try
                {
                    // Example: "Core:2020.2.*" gives 2020.2.0.0 to 2020.2.2147483647.2147483647.
                    // "Core:2020" gives 2020.0.0.0 to 2020.2147483647.2147483647.2147483647.
                    minVersion = GetVersion(versionParts, 0);
                    maxVersion = GetVersion(versionParts, int.MaxValue);
                }
                catch (FormatException)
                {
                    // Only a FormatException from int.Parse, such as for "1.a" or an empty part in
                    // "1..2", is turned into an ArgumentException. Any other exception passes
                    // through unchanged.
                    throw new ArgumentException(
                        $"Specified custom product/component [{id} {version}] has invalid version format.");
                }

                yield return new PackageVersionRange(id, minVersion, maxVersion);
            }
        }

        private static Version GetVersion(string[] versionParts, int wildcardReplacement)
        {
            var major = ParseVersionNumber(versionParts, 0) ?? wildcardReplacement;
            var minor = ParseVersionNumber(versionParts, 1) ?? wildcardReplacement;
            var build = ParseVersionNumber(versionParts, 2) ?? wildcardReplacement;
            var revision = ParseVersionNumber(versionParts, 3) ?? wildcardReplacement;

            return new Version(major, minor, build, revision);
        }

        private static int? ParseVersionNumber(string[] versionParts, int index)
        {
            // Parts after the fourth are never read.
            if (versionParts.Length <= index || versionParts[index] == VersionWildcard)
            {
                return null;
            }

            return int.Parse(versionParts[index]);
        }
    }
}

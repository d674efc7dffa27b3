using System;
using System.Text.RegularExpressions;

namespace ValteMex.Netflow.Utils.Snmp
{
    /// <summary>
    /// Model that represents Cisco ASA version
    /// </summary>
    internal class ASAVersion
    {
        private static readonly string MajorGroup = "Major";
        private static readonly string MinorGroup = "Minor";
        private static readonly string FeatureGroup ="Feature";

        /// <summary>
        /// Matches text like "Version 8.4(2)"; only the first occurrence is used.
        /// </summary>
        private static readonly Regex VersionRegex = new Regex(@"(?:Version (?<Major>\d+)\.(?<Minor>\d+)\((?<Feature>\d+)\))", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <summary>
        /// Get the major release version of ASA e.g. 8
        /// </summary>
        public int MajorRelease { get; private set; }

        /// <summary>
        /// Get the minor release version of ASA e.g. 4
        /// </summary>
        public int MinorRelease { get; private set; }

        /// <summary>
        /// Get the feature release version of ASA e.g. 2
        /// </summary>
        public int FeatureRelease { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ASAVersion()
        { }

        public ASAVersion(int majorRelease, int minorRelease, int featureRelease)
        {
            MajorRelease = majorRelease;
            MinorRelease = minorRelease;
            FeatureRelease = featureRelease;
        }

        /// <summary>
        /// Try parses input string into <see cref="ASAVersion"/> model
        /// </summary>
        /// <param name="inputString">String that represents ASA version as its received by SNMP</param>
        /// <param name="version">Initialized version if successful, otherwise null</param>
        /// <returns></returns>
        public static bool TryParse(string inputString, out ASAVersion version)
        {
            // version is set to an instance once the regex matches and is reset to null only when
            // a group fails to parse.
            version = null;

            if (string.IsNullOrEmpty(inputString))
                return false;

            Match match = VersionRegex.Match(inputString);

            if (match.Success)
            {
                version = new ASAVersion();
                int major, minor, feature;

                // Digit groups can still overflow int, which is why TryParse is used here.
                if (int.TryParse(match.Groups[MajorGroup].Value, out major) &&
                    int.TryParse(match.Groups[MinorGroup].Value, out minor) &&
                    int.TryParse(match.Groups[FeatureGroup].Value, out feature))
                {
                    version.MajorRelease = major;
                    version.MinorRelease = minor;
                    version.FeatureRelease = feature;
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}({2})", MajorRelease, MinorRelease, FeatureRelease);
        }

        /// <summary>
        /// Determines if <paramref name="versionToCompare"/> is greater or equal than current version
        /// </summary>
        /// <param name="versionToCompare">Version of ASA to compare current version with</param>
        /// <returns></returns>
        public bool IsGreaterThanOrEqualTo(ASAVersion versionToCompare)
        {
            // Compares major, then minor, then feature; equal versions return true. A null
            // argument throws NullReferenceException.
            if (MajorRelease < versionToCompare.MajorRelease)
                return false;

            if (MajorRelease == versionToCompare.MajorRelease && MinorRelease < versionToCompare.MinorRelease)
                return false;

            if (MajorRelease == versionToCompare.MajorRelease && 
                MinorRelease == versionToCompare.MinorRelease && 
                FeatureRelease < versionToCompare.FeatureRelease)
                return false;

            return true;
        }
    }
}

namespace ValteMex.Netflow.Utils.Snmp
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// A model of the Cisco IOS XE version string
    /// </summary>
    public class IOSXEVersion
    {
        private static string MajorReleaseGroup = "MajorRelease";
        private static string ReleaseVersionGroup = "ReleaseVersion";
        private static string RebuildGroup = "Rebuild";
        private static string PeriodGroup = "Period";
        private static string TrainGroup = "Train";
        private static string NumberedVersionGroup = "NumberedVersion";

        /// <summary>
        /// All three numeric parts accept any number of digits, and matching ignores case. For
        /// example, "Version 03.16.05.S" gives 3, 16 and 5, a period, train "S" and no numbered
        /// version.
        /// </summary>
        private static Regex IOSXERegex { get; } = new Regex(@"(?:Version (?<" + MajorReleaseGroup + @">\d+)\.(?<" + ReleaseVersionGroup + @">\d+)\.(?<" + RebuildGroup + @">\d+)(?<" + PeriodGroup + @">\.?)(?<" + TrainGroup + @">[\w-[0-9]]*)(?<" + NumberedVersionGroup + @">\d*))+", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <summary>
        /// Gets The major release version.
        /// </summary>
        public int MajorRelease { get; private set; }

        /// <summary>
        /// Gets The release version.
        /// </summary>
        public int ReleaseVersion { get; private set; }

        /// <summary>
        /// Gets The rebuild number.
        /// </summary>
        public int Rebuild { get; private set; }

        /// <summary>
        /// Gets The train.
        /// </summary>
        public string Train { get; private set; }

        /// <summary>
        /// Gets The numbered_version
        /// </summary>
        public int? NumberedVersion { get; private set; }

        /// <summary>
        /// Decides whether ToString puts a dot between the rebuild and the train.
        /// </summary>
        private bool HasPeriod { get; set; }

        /// <summary>
        /// Creates a new instance of the <see cref="IOSXEVersion"/> class.
        /// </summary>
        public IOSXEVersion()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="IOSXEVersion"/> class.
        /// </summary>
        /// <param name="majorRelease">
        /// The major release version.
        /// </param>
        /// <param name="releaseVersion">
        /// The maintenance version.
        /// </param>
        /// <param name="rebuild">
        /// The rebuild number.
        /// </param>
        /// <param name="train">
        /// The train.
        /// </param>
        /// <param name="numberedVersion">
        /// The numbered version.
        /// </param>
        public IOSXEVersion(int majorRelease, int releaseVersion, int rebuild, string train, int? numberedVersion = null)
        {
            this.MajorRelease = majorRelease;
            this.ReleaseVersion = releaseVersion;
            this.Rebuild = rebuild;
            this.Train = train;
            this.NumberedVersion = numberedVersion;
            // Versions built in code always format with that dot.
            this.HasPeriod = true;
        }

        /// <summary>
        /// Attempts to parse an input as a <see cref="IOSXEVersion"/>
        /// </summary>
        /// <param name="inputString">
        /// The input string.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <returns>
        /// Whether the conversion was successful.
        /// </returns>
        public static bool TryParse(string inputString, out IOSXEVersion version)
        {
            version = null;
            if (string.IsNullOrEmpty(inputString))
            {
                return false;
            }

            // Finds the first match anywhere in the input, so a whole version banner can be passed
            // in.
            var match = IOSXERegex.Match(inputString);
            if (match.Success)
            {
                // The out value is already set here, so it stays non-null when a digit run
                // overflows int. Callers must test the return value.
                version = new IOSXEVersion();
                if (int.TryParse(match.Groups[MajorReleaseGroup].Value, out var major) &&
                    int.TryParse(match.Groups[ReleaseVersionGroup].Value, out var release) &&
                    int.TryParse(match.Groups[RebuildGroup].Value, out var rebuild))
                {
                    version.MajorRelease = major;
                    version.ReleaseVersion = release;
                    version.Rebuild = rebuild;
                    // Train is an empty string, never null, when nothing follows the rebuild.
                    version.Train = match.Groups[TrainGroup].Value;
                    version.HasPeriod = !string.IsNullOrEmpty(match.Groups[PeriodGroup].Value);
                    // Stays null when no digits follow the train, and then formats as nothing.
                    if (int.TryParse(match.Groups[NumberedVersionGroup].Value, out var numberedVersion))
                    {
                        version.NumberedVersion = numberedVersion;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a string that represents the current version.
        /// </summary>
        /// <returns>
        /// A string that represents the current version.
        /// </returns>
        public override string ToString()
        {
            // Each number is padded to two digits, so 3, 16, 5 with train "S" prints "03.16.05.S".
            return string.Format(
                this.HasPeriod ? "{0:d2}.{1:d2}.{2:d2}.{3}{4}" : "{0:d2}.{1:d2}.{2:d2}{3}{4}",
                this.MajorRelease,
                this.ReleaseVersion,
                this.Rebuild,
                this.Train,
                this.NumberedVersion);
        }

        /// <summary>
        /// Determines whether the current version is greater than or equal to the specified version.
        /// </summary>
        /// <param name="versionToCompare">
        /// The version to compare.
        /// </param>
        /// <returns>
        /// true if the current version is greater than or equal to <paramref name="versionToCompare"/>, otherwise false.
        /// </returns>
        public bool IsGreaterThanOrEqualTo(IOSXEVersion versionToCompare)
        {
            // Only major, release and rebuild are compared. Train and numbered version never
            // affect the result, and a null argument throws.
            if (this.MajorRelease < versionToCompare.MajorRelease)
            {
                return false;
            }

            if (this.MajorRelease == versionToCompare.MajorRelease && this.ReleaseVersion < versionToCompare.ReleaseVersion)
            {
                return false;
            }

            if (this.MajorRelease == versionToCompare.MajorRelease && this.ReleaseVersion == versionToCompare.ReleaseVersion &&
                this.Rebuild < versionToCompare.Rebuild)
            {
                return false;
            }

            return true;
        }
    }
}

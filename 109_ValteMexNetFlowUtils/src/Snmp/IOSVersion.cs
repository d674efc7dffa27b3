namespace ValteMex.Netflow.Utils.Snmp
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// A model of the Cisco IOS version string
    /// </summary>
    public class IOSVersion
    {
        private static string MajorGroup = "Major";
        private static string MaintenanceGroup = "Maintenance";
        private static string IndividualGroup = "Individual";
        private static string PeriodGroup = "Period";
        private static string BuildGroup = "Build";
        private static string TrainGroup = "Train";
        private static string NumberedVersionGroup = "NumberedVersion";

        /// <summary>
        /// The "Version" prefix matches in any case, the maintenance release is a single digit, and
        /// the train is word characters other than digits. For example, "Version 15.2(4)M3" gives
        /// major 15, maintenance 2, individual 4, train "M" and numbered version 3. If the pattern
        /// repeats back to back, each group holds its last capture.
        /// </summary>
        private static Regex IosRegex { get; } = new Regex(@"(?:Version (?<" + MajorGroup + @">\d+)\.(?<" + MaintenanceGroup + @">\d)\((?<" + IndividualGroup + @">\d+)(?<" + PeriodGroup + @">\.?)(?<" + BuildGroup + @">\w*)\)(?<" + TrainGroup + @">[\w-[0-9]]*)(?<" + NumberedVersionGroup + @">\d*))+", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

        /// <summary>
        /// The major release version.
        /// </summary>
        public int MajorRelease { get; private set; }

        /// <summary>
        /// The maintenance version.
        /// </summary>
        public int MaintenanceRelease { get; private set; }

        /// <summary>
        /// The individual release version.
        /// </summary>
        public int IndividualRelease { get; private set; }

        /// <summary>
        /// The build number.
        /// </summary>
        public string BuildNumber { get; private set; }

        /// <summary>
        /// The train.
        /// </summary>
        public string Train { get; private set; }

        /// <summary>
        /// The numbered_version
        /// </summary>
        public int? NumberedVersionIdentifier { get; private set; }

        /// <summary>
        /// Decides whether ToString puts a dot between the individual release and the build number.
        /// </summary>
        private bool HasPeriod { get; set; }

        /// <summary>
        /// Creates a new instance of the <see cref="IOSVersion"/> class.
        /// </summary>
        public IOSVersion()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="IOSVersion"/> class.
        /// </summary>
        /// <param name="majorRelease">
        /// The major release version.
        /// </param>
        /// <param name="maintenanceRelease">
        /// The maintenance version.
        /// </param>
        /// <param name="individualRelease">
        /// The individual release version.
        /// </param>
        /// <param name="train">
        /// The train.
        /// </param>
        public IOSVersion(int majorRelease, int maintenanceRelease, int individualRelease, string train)
            : this(majorRelease, maintenanceRelease, individualRelease, null, train, null)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="IOSVersion"/> class.
        /// </summary>
        /// <param name="majorRelease">
        /// The major release version.
        /// </param>
        /// <param name="maintenanceRelease">
        /// The maintenance version.
        /// </param>
        /// <param name="individualRelease">
        /// The individual release version.
        /// </param>
        /// <param name="buildNumber">
        /// The build number.
        /// </param>
        /// <param name="train">
        /// The train.
        /// </param>
        /// <param name="numberedVersion">
        /// The numbered version.
        /// </param>
        public IOSVersion(int majorRelease, int maintenanceRelease, int individualRelease, string buildNumber, string train, int? numberedVersion)
        {
            this.MajorRelease = majorRelease;
            this.MaintenanceRelease = maintenanceRelease;
            this.IndividualRelease = individualRelease;
            this.BuildNumber = buildNumber;
            this.Train = train;
            this.NumberedVersionIdentifier = numberedVersion;
            // Versions built in code always format with a dot before the build number.
            this.HasPeriod = true;
        }

        /// <summary>
        /// Attempts to parse an input as a <see cref="IOSVersion"/>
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
        public static bool TryParse(string inputString, out IOSVersion version)
        {
            version = null;
            if (string.IsNullOrEmpty(inputString))
            {
                return false;
            }

            // Finds the first match anywhere in the input, so a whole version banner can be passed
            // in.
            var match = IosRegex.Match(inputString);
            if (match.Success)
            {
                // The out value is already set here, so it stays non-null if a digit run is too
                // long for int. Callers must test the return value, not null.
                version = new IOSVersion();
                if (int.TryParse(match.Groups[MajorGroup].Value, out var major) &&
                    int.TryParse(match.Groups[MaintenanceGroup].Value, out var maintenance) &&
                    int.TryParse(match.Groups[IndividualGroup].Value, out var individual))
                {
                    version.MajorRelease = major;
                    version.MaintenanceRelease = maintenance;
                    version.IndividualRelease = individual;
                    // An empty build is stored as null. A null build formats as nothing and
                    // compares as 0.
                    version.BuildNumber = !string.IsNullOrEmpty(match.Groups[BuildGroup].Value) ? match.Groups[BuildGroup].Value : null;
                    // Train is an empty string, never null, when no letters follow the
                    // parentheses.
                    version.Train = match.Groups[TrainGroup].Value;
                    // Stays null when no digits follow the train, and then formats as nothing.
                    if (int.TryParse(match.Groups[NumberedVersionGroup].Value, out var numberedVersion))
                    {
                        version.NumberedVersionIdentifier = numberedVersion;
                    }

                    // For "(55a)" the period is empty, so ToString gives "55a". For "(1.2)" it
                    // gives "1.2".
                    version.HasPeriod = !string.IsNullOrEmpty(match.Groups[PeriodGroup].Value);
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
            // Null members format as empty text, so "Version 15.2(4)M3" prints back as
            // "15.2(4)M3".
            return string.Format(
                this.HasPeriod ? "{0}.{1}({2}.{3}){4}{5}" : "{0}.{1}({2}{3}){4}{5}",
                this.MajorRelease,
                this.MaintenanceRelease,
                this.IndividualRelease,
                this.BuildNumber,
                this.Train,
                this.NumberedVersionIdentifier);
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
        public bool IsGreaterThanOrEqualTo(IOSVersion versionToCompare)
        {
            // Compares major, maintenance, individual and build in that order. Train and numbered
            // version are ignored, so 15.2(4)M3 and 15.2(4)M1 are each greater than or equal to
            // the other. A null argument throws.
            if (this.MajorRelease < versionToCompare.MajorRelease)
            {
                return false;
            }

            if (this.MajorRelease == versionToCompare.MajorRelease && this.MaintenanceRelease < versionToCompare.MaintenanceRelease)
            {
                return false;
            }

            if (this.MajorRelease == versionToCompare.MajorRelease && this.MaintenanceRelease == versionToCompare.MaintenanceRelease &&
                this.IndividualRelease < versionToCompare.IndividualRelease)
            {
                return false;
            }

            // A failed parse yields 0, so a null or non-numeric build counts as 0.
            int.TryParse(this.BuildNumber, out var build);
            int.TryParse(versionToCompare.BuildNumber, out var buildToCompare);
            if (this.MajorRelease == versionToCompare.MajorRelease && this.MaintenanceRelease == versionToCompare.MaintenanceRelease &&
                this.IndividualRelease == versionToCompare.IndividualRelease && build < buildToCompare)
            {
                return false;
            }

            return true;
        }
    }
}

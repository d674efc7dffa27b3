using System;
using System.Reflection;


namespace ValteMex
{
    internal static class BuildInfo
    {
        public static readonly string ApplicationName = "ValteMex Licensing Gen4";
        /// <summary>
        /// RoundtripKind keeps the Kind implied by the string; with no offset in the text this
        /// gives an unspecified-kind time.
        /// </summary>
        public static readonly DateTime BuildTime = DateTime.Parse("2020-03-24T10:25:22", null, System.Globalization.DateTimeStyles.RoundtripKind);
        /// <summary>
        /// Read from the executing assembly, so it reports the version of whichever assembly
        /// contains this class.
        /// </summary>
        public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;
        public static readonly string CommitHash = "";
        public static readonly string BuildConfiguration = "";
    }
}

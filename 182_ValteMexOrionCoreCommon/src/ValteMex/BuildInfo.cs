/*
 * Build metadata: a fixed application name and build time, the assembly version read at type
 * initialization, and commit hash and build configuration strings.
 */
using System;
using System.Reflection;

namespace ValteMex
{
    internal static class BuildInfo
    {
        public static readonly String          ApplicationName = "Core";
        /// <summary>
        /// RoundtripKind keeps the kind the text implies; text with no offset or Z gives an
        /// unspecified kind.
        /// </summary>
        public static readonly DateTime        BuildTime       = DateTime.Parse("2020-05-11T21:24:59", null, System.Globalization.DateTimeStyles.RoundtripKind);
        public static readonly Version         Version         = Assembly.GetExecutingAssembly().GetName().Version;
        public static readonly String          CommitHash      = "";
        public static readonly String          BuildConfiguration = "";
    }
}

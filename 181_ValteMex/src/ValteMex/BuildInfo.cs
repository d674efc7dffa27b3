/*
 * Exposes fixed build metadata, a build timestamp parsed in round-trip mode, and the executing
 * assembly's version, read once when the type initializes.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace ValteMex
{
    internal static class BuildInfo
    {
        public static readonly string ApplicationName = "Core";
        /// <summary>
        /// RoundtripKind keeps the Kind the string specifies; with no offset given, the result's
        /// Kind is Unspecified.
        /// </summary>
        public static readonly DateTime BuildTime = DateTime.Parse("2020-03-25T19:14:08", null, DateTimeStyles.RoundtripKind);
        public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;
        public static readonly string CommitHash = "";
        public static readonly string BuildConfiguration = "";
    }
}

/*
 * Holds fixed build metadata in static read-only fields, with the version read from the running
 * assembly's name when the type is first initialized.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace ValteMex
{
    internal static class BuildInfo
    {
        public static readonly String ApplicationName = "Core";
        /// <summary>
        /// RoundtripKind keeps whatever time-zone kind the string implies, so a timestamp with no
        /// offset or Z suffix parses with DateTimeKind.Unspecified.
        /// </summary>
        public static readonly DateTime BuildTime = DateTime.Parse("2020-03-25T19:28:31", null, DateTimeStyles.RoundtripKind);
        public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;
        public static readonly String CommitHash = "fc8e303138c992e46f0e6b87e97fc41a1f5c8c3e";
        public static readonly String BuildConfiguration = "Release";
    }
}

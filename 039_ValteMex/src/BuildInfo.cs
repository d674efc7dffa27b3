/*
 * Exposes fixed build metadata as static read-only fields, set once when the class is first used.
 */
using System;
using System.Globalization;

namespace ValteMex
{
    internal static class BuildInfo
    {
        public static readonly string ApplicationName = "ValteMex Orion Licensing";
        public static readonly DateTime BuildTime = DateTime.Parse("2020-03-21T22:08:20", null, DateTimeStyles.RoundtripKind);
        /// <summary>
        /// Read by reflection from the assembly that contains this class.
        /// </summary>
        public static readonly Version Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        public static readonly string CommitHash = "";
        public static readonly string BuildConfiguration = "";
    }
}

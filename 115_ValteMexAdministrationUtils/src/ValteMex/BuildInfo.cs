/*
 * Static build metadata: the application's full and short names, a fixed build timestamp parsed as
 * UTC, and the version of the executing assembly.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace ValteMex
{
    internal class BuildInfo
    {
        public static readonly string ApplicationName = "ValteMex Administration Installer";
        public static readonly string ApplicationShortName = "SWA_Installer";
		// Parsing DateTime this way ensures correct UTC formatting https://stackoverflow.com/a/1038967
        public static readonly DateTime BuildTime = DateTime.Parse("2023-05-16T00:42:00.0000000Z", null, DateTimeStyles.RoundtripKind);
        /// <summary>
        /// Taken from the assembly that contains this class, which is not necessarily the entry
        /// assembly.
        /// </summary>
        public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;
    }
}

/*
 * Holds build metadata in static readonly fields; Version is read from the running assembly's name
 * when the class is first used, and the rest come from constants.
 */
using System;

namespace ValteMex
{
	internal static class BuildInfo
	{
		// BEGIN AUTO-GENERATED BUILD INFO
		public static readonly String ApplicationName = "Core";

		public static readonly DateTime BuildTime = DateTime.Parse("2020-03-25T19:31:24", null, global::System.Globalization.DateTimeStyles.RoundtripKind);

		public static readonly Version Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

		public static readonly String CommitHash = "";

		public static readonly String BuildConfiguration = "";
		// END AUTO-GENERATED BUILD INFO
	}
}

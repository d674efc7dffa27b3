/*
 * Holds fixed build metadata as static fields: an application name, a parsed build timestamp, the
 * executing assembly's version, a commit hash and a build configuration.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace ValteMex
{
	internal static class BuildInfo
	{
		public static readonly string ApplicationName = "Core";

		public static readonly DateTime BuildTime = DateTime.Parse("2020-04-02T16:15:39", null, DateTimeStyles.RoundtripKind);

		public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;

		public static readonly string CommitHash = "";

		public static readonly string BuildConfiguration = "";
	}
}

/*
 * Exposes a fixed build timestamp, parsed as UTC through round-trip kind, and the executing
 * assembly's version as static values.
 */
namespace ValteMex.Orion.Licensing
{
	using System;
	using System.Reflection;

	internal class BuildInfo
	{
		public static readonly DateTime BuildTime = DateTime.Parse("2023-05-16T00:42:00.0000000Z", null, System.Globalization.DateTimeStyles.RoundtripKind);
		public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;
	}
}

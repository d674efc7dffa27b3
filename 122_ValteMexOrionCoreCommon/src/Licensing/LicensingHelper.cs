/*
 * Strips the version's string form from the start of a display string and returns what is left, or
 * the whole string if it does not start that way.
 */
using System;

namespace ValteMex.Orion.Core.Common.Licensing
{
	internal static class LicensingHelper
	{
		public static string GetVersionSpecification(Version version, string displayString)
		{
			if (version == null)
			{
				throw new ArgumentNullException("version");
			}
			if (string.IsNullOrEmpty(displayString))
			{
				// Null or empty display text yields an empty string rather than an exception.
				return string.Empty;
			}
			string value = version.ToString();
			// Version 1.2.3 gives "1.2.3", so the display string "1.2.3 SP1" returns " SP1" with
			// its leading space kept, and "Release 1.2.3" is returned unchanged.
			if (displayString.StartsWith(value, StringComparison.Ordinal) && displayString.Length >= value.Length)
			{
				return displayString.Substring(value.Length);
			}
			return displayString;
		}
	}
}

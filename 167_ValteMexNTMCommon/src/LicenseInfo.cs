using ValteMex.Licensing.Gen4;
using System;

namespace ValteMex.NTM.Common
{
	/// <summary>
	/// This class provides a centralized access point for license related info
	/// about the NTM license
	/// </summary>
	public static class LicenseInfo
	{
        /// <summary>
        /// Version of the product
        /// </summary>
        public static readonly Version ProductVersion = new Version("2.2.0.2");

        /// <summary>
        /// Build time of the assembly
        /// </summary>
        public static readonly DateTime BuildTime = DateTime.Parse("2023-04-27T08:58:31.6314632Z", null, System.Globalization.DateTimeStyles.RoundtripKind);

        /// <summary>
        /// The name of the application used in the license file
        /// </summary>
        public static readonly string ApplicationName = "NTM";

        /// <summary>
        /// The version of the license
        /// </summary>
        public static readonly int LicenseVersion = 1;

	}
}

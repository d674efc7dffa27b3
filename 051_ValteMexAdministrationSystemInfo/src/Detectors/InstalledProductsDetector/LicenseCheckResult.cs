/*
 * Wraps a maintenance check result from the licensing library. It exposes the license name and
 * product version, and maps the library's status enum onto this program's LicenseCheckState.
 */
using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public class LicenseCheckResult : ILicenseCheckResult
	{
		private readonly MaintCheckResult result;

		/// <summary>
		/// Both the result and its License must be non-null, so LicenseName can read result.License
		/// without a null check.
		/// </summary>
		public LicenseCheckResult(MaintCheckResult result)
		{
			Require.NotNull(result, "result");
			Require.NotNull(result.License, "License");
			this.result = result;
		}

		public string LicenseName => result.License.ProductName;
		public Version ProductVersion => result.ProductVersion;

		public LicenseCheckState State
		{
			get
			{
				// Every listed status maps to the LicenseCheckState member of the same name.
				switch (result.Status)
				{
					case MaintCheckState.Uninitialized:
						return LicenseCheckState.Uninitialized;
					case MaintCheckState.Ok:
						return LicenseCheckState.Ok;
					case MaintCheckState.CheckOnline:
						return LicenseCheckState.CheckOnline;
					case MaintCheckState.NeedsSync:
						return LicenseCheckState.NeedsSync;
					case MaintCheckState.NeedsUpgrade:
						return LicenseCheckState.NeedsUpgrade;
					case MaintCheckState.NoUpgradeAvailable:
						return LicenseCheckState.NoUpgradeAvailable;
					case MaintCheckState.NoInternet:
						return LicenseCheckState.NoInternet;
					// Any status not listed, including values added later, becomes Undefined
					// rather than throwing.
					default:
						return LicenseCheckState.Undefined;
				}
			}
		}
	}
}

using System;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	/// <summary>
	/// Wraps a maintenance check result and translates its status into the installer's own states.
	/// </summary>
	public class LicenseCheckResult : ILicenseCheckResult
	{
		private readonly MaintCheckResult result;

		public LicenseCheckResult(MaintCheckResult result)
		{
			Require.NotNull(result, "result");
			// License must be set, because LicenseName reads from it without a null check.
			Require.NotNull(result.License, "License");
			this.result = result;
		}

		public string LicenseName => result.License.ProductName;
		public Version ProductVersion => result.ProductVersion;

		public LicenseCheckState State
		{
			get
			{
				switch (result.Status)
				{
					case MaintCheckState.Expired:
						return LicenseCheckState.Expired;
					case MaintCheckState.NotFound:
						return LicenseCheckState.NotFound;
					// An upgrade status is reported as a version mismatch.
					case MaintCheckState.Upgrade:
						return LicenseCheckState.VersionMissmatch;
					case MaintCheckState.UnsupportedPlatform:
						return LicenseCheckState.UnsupportedPlatform;
					case MaintCheckState.Migration:
						return LicenseCheckState.Migration;
					case MaintCheckState.Demo:
						return LicenseCheckState.Demo;
					case MaintCheckState.OK:
						return LicenseCheckState.OK;
					// Any status not listed, including values added later, becomes UnknownProblem
					// rather than throwing.
					default:
						return LicenseCheckState.UnknownProblem;
				}
			}
		}
	}
}

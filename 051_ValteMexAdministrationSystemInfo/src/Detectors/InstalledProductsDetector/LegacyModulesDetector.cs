/*
 * Reads the installed core version from the 64-bit registry and judges it against two version
 * thresholds. It reports whether a core older than 2022.1.0.0 is present, and whether upgrading
 * from that core is allowed.
 */
using System;
using Microsoft.Win32;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public class LegacyModulesDetector : ILegacyModulesDetector
	{
		private readonly IRegistryProvider registryProvider;

		private readonly Version argonVersion = Version.Parse("2022.1.0.0");

		/// <summary>
		/// A legacy core must be at least this version for an upgrade to count as supported.
		/// </summary>
		private readonly Version minSupportedVersion = Version.Parse("2020.2.15320.0");

		public LegacyModulesDetector(IRegistryProvider registryProvider)
		{
			Require.NotNull(registryProvider, "registryProvider");
			this.registryProvider = registryProvider;
		}

		/// <summary>
		/// This is true only when a version was read and it is below 2022.1.0.0. When no version is
		/// found, coreVersion is null and the result is false.
		/// </summary>
		public bool IsLegacyOrionPlatformInstalled(out Version coreVersion)
		{
			coreVersion = GetLegacyCoreVersion();
			return coreVersion != null && coreVersion < argonVersion;
		}

		public bool IsUpgradeFromLegacyPlatformSupported()
		{
			// With no legacy core, for example on a fresh machine or with a core at 2022.1 or
			// later, the upgrade counts as supported.
			if (!IsLegacyOrionPlatformInstalled(out Version currentVersion))
			{
				return true;
			}

			// For example, 2020.2.15000.0 gives false and 2021.1.0.0 gives true.
			return currentVersion >= minSupportedVersion;
		}

		private Version GetLegacyCoreVersion()
		{
			// The installer key's InstalledCoreVersion is read only when the core key's Version is
			// missing or cannot be parsed.
			return GetVersionFromRegistry(RegistryKeys.CoreReg64Path, "Version")
			       ?? GetVersionFromRegistry(RegistryKeys.InstallerReg64Path, "InstalledCoreVersion");
		}

		private Version GetVersionFromRegistry(string key, string value)
		{
			// A value that fails to read, or a string that Version.TryParse rejects, yields null
			// rather than an exception.
			string stringVersion = registryProvider.TryGetValueAsString(key, value, out string regResult, true, RegistryHive.LocalMachine, RegistryView.Default) ? regResult : null;

			if (stringVersion == null || !Version.TryParse(stringVersion, out Version version))
			{
				return null;
			}

			return version.EnsureTrailingZeros();
		}
	}
}

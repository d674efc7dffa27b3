/*
 * Classifies a device from its software description string and answers capability questions. Each
 * check parses a version out of that description and compares it with a fixed minimum. The
 * constructor stores the three strings and derives Type once, and each check then chooses its
 * parser by Type.
 */
using ValteMex.Netflow.Utils;
using ValteMex.Netflow.Utils.Snmp;

namespace ValteMex.Netflow.Utils
{
	/// <summary>
	/// FAM version handles software strings like this:
	/// Cisco IOS Software, C2800 Software (C2800NM-ADVENTERPRISE-M), Version 12.4(20)T, RELEASE SOFTWARE (fc3) --- Cisco ISR2800 platform
	/// Class does not support determining current cisco version from image name because FAM doesn't do so.
	/// </summary>
	public class DeviceSoftwareVersion
	{
		public enum SoftwareType
		{
			Unknown,
			CiscoIOS,
			CiscoIOSXE,
			CiscoASA
		}

		private static readonly IOSVersion IOS_NetFlowDeviceConfiguration_MinimalRequiredVersion = new IOSVersion(12, 4, 9, "17");

		private static readonly IOSVersion IOS_NBAR2_MinimalRequiredVersion = new IOSVersion(15, 2, 1, "T");

		private static readonly IOSXEVersion IOSXE_NBAR2_MinimalRequiredVersion = new IOSXEVersion(3, 7, 0, "E");

		private static readonly ASAVersion ASA_NetflowDeviceConfiguration_MinimalRequiredVersion = new ASAVersion(8, 2, 1);

		public string Description { get; private set; }

		public string Image { get; private set; }

		public string Version { get; private set; }

		public SoftwareType Type { get; private set; }

		public DeviceSoftwareVersion(string description, string image, string version)
		{
			Description = description;
			Image = image;
			Version = version;
			Type = GetSoftwareType();
		}

		/// <summary>
		/// The IOS-XE prefix begins with the plain IOS prefix, so it must be tested first or IOS-XE
		/// devices would be classified as plain IOS. StartsWith here is case-sensitive and
		/// culture-sensitive.
		/// </summary>
		public SoftwareType GetSoftwareType()
		{
			if (string.IsNullOrEmpty(Description))
			{
				return SoftwareType.Unknown;
			}
			if (Description.StartsWith("Cisco IOS Software, IOS-XE Software"))
			{
				return SoftwareType.CiscoIOSXE;
			}
			if (Description.StartsWith("Cisco IOS Software"))
			{
				return SoftwareType.CiscoIOS;
			}
			if (Description.StartsWith("Cisco Adaptive Security Appliance"))
			{
				return SoftwareType.CiscoASA;
			}
			return SoftwareType.Unknown;
		}

		/// <summary>
		/// Delegates straight to the NBAR2 check, so it returns null whenever no version can be
		/// parsed.
		/// </summary>
		public bool? IsAARCapable()
		{
			return IsNBAR2Capable();
		}

		/// <summary>
		/// Returns null when neither parser succeeds. An IOS-XE description that fails the IOS-XE
		/// parse falls through to the IOS parser and the IOS minimum, as does every other Type.
		/// </summary>
		private bool? IsNBAR2Capable()
		{
			if (Type == SoftwareType.CiscoIOSXE && IOSXEVersion.TryParse(Description, out var version))
			{
				return version.IsGreaterThanOrEqualTo(IOSXE_NBAR2_MinimalRequiredVersion);
			}
			if (IOSVersion.TryParse(Description, out var version2))
			{
				return version2.IsGreaterThanOrEqualTo(IOS_NBAR2_MinimalRequiredVersion);
			}
			return null;
		}

		public static bool IsIOSVersionCompatibleWithNetflowDeviceConfiguration(IOSVersion version)
		{
			return version.IsGreaterThanOrEqualTo(IOS_NetFlowDeviceConfiguration_MinimalRequiredVersion);
		}

		/// <summary>
		/// Only ASA and plain IOS descriptions can pass. IOS-XE and Unknown always give false, as
		/// does a description whose version cannot be parsed.
		/// </summary>
		public bool IsNetflowCapable()
		{
			if (Type == SoftwareType.CiscoASA && ASAVersion.TryParse(Description, out var version))
			{
				return version.IsGreaterThanOrEqualTo(ASA_NetflowDeviceConfiguration_MinimalRequiredVersion);
			}
			return Type == SoftwareType.CiscoIOS && IOSVersion.TryParse(Description, out var version2) && IsIOSVersionCompatibleWithNetflowDeviceConfiguration(version2);
		}
	}
}

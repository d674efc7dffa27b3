/*
 * Computes, once, the fixed file-system locations the application reads and writes: folders for
 * configs, logs, data and icons under the machine-wide application-data folder, and named files
 * inside the config and logs folders. The static constructor runs before any field is first used,
 * so every caller sees the same strings. Nothing here creates a directory or checks that a file
 * exists.
 */
#region Usings

using System;
using System.IO;

#endregion

namespace ValteMex.NTM.Common
{
	public static class ConfigsLocationHolder
	{
		static ConfigsLocationHolder()
		{
			// CommonApplicationData is the all-users data folder, for example C:\ProgramData on a
			// typical Windows install.
			var etcDirPath          = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			// Interpolated folder paths end with a backslash, so DiscoveryResultDumpFilePath can
			// append a name with no separator. ConfigFolderPath must be assigned before the
			// Path.Combine calls below, because they read it.
			ConfigFolderPath        = $@"{etcDirPath}\ValteMex\Network Topology Mapper\Configs\";
			LogsFolderPath          = $@"{etcDirPath}\ValteMex\Network Topology Mapper\Logs\";
			OldCustomToolsFolder    = Path.Combine(ConfigFolderPath, "CusotmTools");
			CustomToolsFolder       = Path.Combine(ConfigFolderPath, "CustomTools");
			RoleConfigFilePath      = Path.Combine(ConfigFolderPath, "Roles.cfg");
			RuntimeConfigFilePath   = Path.Combine(ConfigFolderPath, "Runtime.cfg");
			ScheduledDiscoveryMapperPath = Path.Combine(ConfigFolderPath, "ScheduledDiscoveryMapper.xml");
			CalculationConfigPath   = Path.Combine(ConfigFolderPath, "Calculation.cfg");
			TopologyLogginConfigPath = Path.Combine(ConfigFolderPath, "TopologyLogging.cfg");
			LayoutConfigFilePath    = Path.Combine(ConfigFolderPath, "Layout.cfg");
			DataFolderPath          = $@"{etcDirPath}\ValteMex\Network Topology Mapper\Data\";
			IconsFolderPath         = $@"{etcDirPath}\ValteMex\Network Topology Mapper\Icons\";
			HelpTipsConfigFilePath  = Path.Combine(ConfigFolderPath, "HelpTips.xml");
			// Relies on LogsFolderPath having been assigned above, and points to a file in a
			// Discovery Engine subfolder of the logs folder.
			DiscoveryResultDumpFilePath = $@"{LogsFolderPath}Discovery Engine\DiscoveryResultDump.log";
			ClientConfigFilePath    = Path.Combine(ConfigFolderPath, "NTM.cfg");
			IconsConfigFilePath     = Path.Combine(ConfigFolderPath, "Icons.cfg");
		}

		public static readonly string CustomToolsFolder;
		public static readonly string OldCustomToolsFolder;
		public static readonly string RoleConfigFilePath;
		public static readonly string RuntimeConfigFilePath;
		public static readonly string ScheduledDiscoveryMapperPath;
		public static readonly string CalculationConfigPath;
		public static readonly string TopologyLogginConfigPath;
		public static readonly string LayoutConfigFilePath;
		public static readonly string DataFolderPath;
		public static readonly string HelpTipsConfigFilePath;
		public static readonly string DiscoveryResultDumpFilePath;
		public static readonly string ClientConfigFilePath;
		public static readonly string IconsConfigFilePath;
		public static readonly string ConfigFolderPath;
		public static readonly string LogsFolderPath;
		public static readonly string IconsFolderPath;
	}
}

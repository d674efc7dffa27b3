/*
 * Prepares a Windows Installer run for Updater: it builds the property string passed to
 * InstallProduct and turns on verbose installer logging to a timestamped file. The install folder
 * comes from the Orion Core InstallPath value in the 32-bit registry view. If that value is
 * missing or points to a folder that doesn't exist, INSTALLFOLDER is left out and the package's
 * own default is used. SetupLogFile has to run before InstallProduct, because EnableLog only
 * affects installs started after it.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using ValteMex.Logging;

namespace ValteMex.Orion.ActiveDiagnostics.Update.Helpers
{
	/// <summary>
	/// The installer helper class.
	/// </summary>
	internal static class InstallerHelper
	{
		private const string OrionCoreKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\ValteMex\Orion\Core";

		/// <summary>
		/// Generate installer command line parameters.
		/// </summary>
		/// <returns><see cref="string"/> contains all parameters</returns>
		public static string GetInstallerCommandLineParameters()
		{
			var parameters = "ACTION=INSTALL";

			var installPath = GetInstallPath();
			if (!string.IsNullOrEmpty(installPath))
			{
				// The path is appended without adding a separator, so it must already end in one.
				// For example, "C:\Orion\" gives INSTALLFOLDER="C:\Orion\ActiveDiagnostics".
				parameters += $" INSTALLFOLDER=\"{installPath}ActiveDiagnostics\"";
			}

			return parameters;
		}

		/// <summary>
		/// Enable internal installation logging.
		/// </summary>
		/// <returns>Generated value for the log file path.</returns>
		public static string SetupLogFile()
		{
				string programDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string dataFolderPath = Path.Combine(programDataPath, "ValteMex", "Logs", "Orion");
				if (!Directory.Exists(dataFolderPath))
				{
					Directory.CreateDirectory(dataFolderPath);
				}

				// The timestamp gives each second its own file name. Because append is true, runs
				// within the same second write to one file.
				var logFilePath = Path.Combine(dataFolderPath, $"ActiveDiagnostics.Update-{DateTime.Now:yyyy-MM-dd_hhmmss}.msi.log");

				var installLogModes = InstallLogModes.FatalExit
				                      | InstallLogModes.Error
				                      | InstallLogModes.Warning
				                      | InstallLogModes.User
				                      | InstallLogModes.Info
				                      | InstallLogModes.FilesInUse
				                      | InstallLogModes.ResolveSource
				                      | InstallLogModes.OutOfDiskSpace
				                      | InstallLogModes.ActionStart
				                      | InstallLogModes.ActionData
				                      | InstallLogModes.Progress
				                      | InstallLogModes.CommonData
				                      | InstallLogModes.RMFilesInUse;

				// Flushing every line keeps the log complete up to the last entry if the install
				// stops partway.
				Installer.EnableLog(installLogModes, logFilePath, append: true, flushEveryLine: true);

				return logFilePath;
			}

		private static string GetInstallPath()
		{
			// A missing key yields null and a missing value yields the empty default; the check
			// below rejects both.
			var installPath = (string) Registry.GetValue(OrionCoreKey, "InstallPath", string.Empty);
			if (string.IsNullOrEmpty(installPath) || !Directory.Exists(installPath))
			{
				return null;
			}

			return installPath;
		}
	}
}

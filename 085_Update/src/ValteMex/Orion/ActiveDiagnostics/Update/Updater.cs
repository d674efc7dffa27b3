using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.ProductCatalog.Model.Metadata;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Update.Helpers;

namespace ValteMex.Orion.ActiveDiagnostics.Update
{
	public class Updater
	{
		private static readonly Log Log = new Log();

		private const string BackupExtention = ".baсkup";

		private const string ActiveDiagnosticsName = "ACTIVEDIAGNOSTICS";
		private string _activeDiagnosticsInstallerPath;
		private InstallerMetadata _latestUpdate;

		/// <summary>
		/// Check if update is available.
		/// </summary>
		/// <returns>True if the catalog's newest Active Diagnostics installer is newer than this one.</returns>
		public bool IsUpdateAvailable()
		{
			var catalogVersion = DownloadHelper.GetCatalogVersionContent();
			var catalog = DownloadHelper.GetCatalogContent();
			if (catalogVersion == null || catalog == null)
			{
				return false;
			}

			var metadataAccessor = new MetadataAccessor();
			_latestUpdate = metadataAccessor.GetLatestMsi(metadataAccessor.TryGetProductCatalogVersion(catalogVersion), catalog, ActiveDiagnosticsName);

			return _latestUpdate?.Version != null && _latestUpdate.Version > _currentVersion.Value;
		}

		/// <summary>
		/// Download the update found by the check.
		/// </summary>
		/// <returns>True if the update installer is present, otherwise false.</returns>
		public bool DownloadUpdate()
		{
			try
			{
				_activeDiagnosticsInstallerPath = DownloadHelper.DownloadUpdate(GetUpdateUri());
				EnsureActiveDiagnosticsInstallerPresent();

				return true;
			}
			catch (Exception ex)
			{
				Log.Error("Error while downloading Active Diagnostics update.", ex);

				return false;
			}
		}

		/// <summary>
		/// Install the downloaded update.
		/// </summary>
		/// <returns>True if the update was installed, otherwise false.</returns>
		public bool InstallUpdate()
		{
			try
			{
				EnsureActiveDiagnosticsInstallerPresent();

				var installationStartTime = DateTime.Now;

				ChangeCurrentlyRunningExecutable();

				var parameters = InstallerHelper.GetInstallerCommandLineParameters();

				Log.InfoFormat("Installing Active Diagnostics update from file: {0} with the next command line parameters: {1}", _activeDiagnosticsInstallerPath, parameters);
				Installer.SetInternalUI(InstallUIOptions.Silent);

				// enable logging
				var logFilePath = InstallerHelper.SetupLogFile();

				Log.DebugFormat("Path to the installer log file: {0}", logFilePath);

				Installer.InstallProduct(_activeDiagnosticsInstallerPath, parameters);

				Log.InfoFormat("Completed installing of Active Diagnostics update. Total execution time: {0} ms", (DateTime.Now - installationStartTime).TotalMilliseconds);

				return true;
			}
			catch (Exception ex)
			{
				Log.Error("Error while installing Active Diagnostics update.", ex);

				return false;
			}
		}

		private void EnsureActiveDiagnosticsInstallerPresent()
		{
			if (string.IsNullOrWhiteSpace(_activeDiagnosticsInstallerPath) || !File.Exists(_activeDiagnosticsInstallerPath))
			{
				throw new InvalidDataException(string.Format("Active Diagnostics installer is absent by the path '{0}'.", _activeDiagnosticsInstallerPath));
			}
		}

		// Moves the running executable to a backup file and copies it back under the original name,
		// so that the original file can be replaced while the process keeps running.
		private static void ChangeCurrentlyRunningExecutable()
		{
			var currentModuleFileName = Process.GetCurrentProcess().MainModule.FileName;
			var currentModuleBackupPath = currentModuleFileName + BackupExtention;

			Log.InfoFormat("Renaming running process to '{0}'.", currentModuleBackupPath);

			if (File.Exists(currentModuleBackupPath))
			{
				File.Delete(currentModuleBackupPath);
			}

			File.Move(currentModuleFileName, currentModuleBackupPath);
			File.Copy(currentModuleBackupPath, currentModuleFileName);
		}

		private static Version GetCurrentVersion()
		{
			try
			{
				var fileVersionAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false).OfType<AssemblyFileVersionAttribute>().ToList();
				var fileVersionAttribute = fileVersionAttributes.FirstOrDefault();
				if (fileVersionAttribute == null)
				{
					throw new InvalidOperationException($"Assembly '{Assembly.GetExecutingAssembly()}' doesn't have a FileVersion attribute.");
				}

				var localFileVersion = fileVersionAttribute.Version;

				Log.InfoFormat("Current version of Active Diagnostics from '{0}' is '{1}'.", Assembly.GetExecutingAssembly(), localFileVersion);

				return new Version(localFileVersion);
			}
			catch (Exception e)
			{
				Log.Error($"Couldn't read current version of Active Diagnostics", e);

				return null;
			}
		}

		private readonly Lazy<Version> _currentVersion = new Lazy<Version>(() => GetCurrentVersion() ?? new Version(0, 0));

		/// <summary>
		/// Get the update download URI.
		/// </summary>
		public string GetUpdateUri()
		{
			return _latestUpdate?.Uri?.AbsoluteUri;
		}

		/// <summary>
		/// Get the update version.
		/// </summary>
		/// <returns></returns>
		public Version GetUpdateVersion()
		{
			return _latestUpdate?.Version;
		}
	}
}

/*
 * Looks for an Active Diagnostics MSI stored beside this assembly and decides whether it should be
 * used. GetFile builds the path from the assembly's directory, checks that the file exists, and
 * reads its product version through the MSI reader. It then compares that version with an optional
 * minimum. The result is failed, old-version, or succeeded with the file URI and its version.
 */
using System;
using SystemInterface.IO;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders
{
	public class EmbeddedActiveDiagnosticsFileProvider
	{
		private readonly IMsiInfoReader msiInfoReader;
		private readonly IPath pathUtils;
		private readonly IFile fileUtils;
		private readonly ILogger logger;

		public EmbeddedActiveDiagnosticsFileProvider(IMsiInfoReader msiInfoReader, IPath pathUtils, IFile fileUtils, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(msiInfoReader, "msiInfoReader");
			Require.NotNull(pathUtils, "pathUtils");
			Require.NotNull(fileUtils, "fileUtils");
			Require.NotNull(loggerFactory, "loggerFactory");
			this.msiInfoReader = msiInfoReader;
			this.pathUtils = pathUtils;
			this.fileUtils = fileUtils;
			logger = loggerFactory(GetType());
		}

		public ActiveDiagnosticsGetFileResult GetFile(Version minimalVersion)
		{
			string text = pathUtils.Combine(pathUtils.GetDirectoryName(GetType().Assembly.Location), "ValteMexActiveDiagnostics.msi");
			logger.Info("Embedded ActiveDiagnostics MSI path: " + text);
			if (!fileUtils.Exists(text))
			{
				logger.Error("Embedded ActiveDiagnostics MSI was not found in path: " + text);
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}

			// Read errors come back as null instead of an exception, so an unreadable MSI produces
			// a failed result.
			Version versionFromMsiFile = GetVersionFromMsiFile(text);
			if (versionFromMsiFile == null)
			{
				return ActiveDiagnosticsGetFileResult.CreateFailed();
			}
			// The check uses >=, so an equal version counts as old. A minimum of 2.1 against an
			// embedded 2.1 returns old-version, and only an embedded 2.2 would succeed. A null
			// minimum skips the comparison.
			if (minimalVersion != null && minimalVersion >= versionFromMsiFile)
			{
				logger.Info($"Version of ActiveDiagnostics from installers cache ({minimalVersion})" + $" is equal or higher than embedded file ({versionFromMsiFile}). Using file from installers cache");
				return ActiveDiagnosticsGetFileResult.CreateOldVersion();
			}
			logger.Info($"Using ActiveDiagnostics from embedded file {text}, version {versionFromMsiFile}");
			return ActiveDiagnosticsGetFileResult.CreateSucceded(new Uri(text), versionFromMsiFile);
		}

		/// <summary>
		/// Catches every exception, logs a warning that includes the full exception text, and
		/// returns null.
		/// </summary>
		private Version GetVersionFromMsiFile(string fileName)
		{
			try
			{
				return msiInfoReader.GetMsiInfo(fileName).ProductVersion;
			}
			catch (Exception ex)
			{
				logger.Warn($"Cannot read MSI version from ActiveDiagnostics file {fileName}. Exception: {ex}");
				return null;
			}
		}
	}
}

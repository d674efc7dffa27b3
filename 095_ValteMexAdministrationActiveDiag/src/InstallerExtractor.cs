/*
 * Extracts the files of a Windows Installer package into a folder. ExtractFiles checks its
 * arguments and creates the output folder when it is missing. It then opens the package read-only
 * through the factory, points its working directory at the folder and extracts, disposing the
 * package afterwards.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
	public class InstallerExtractor
	{
		private readonly IPath pathUtils;
		private readonly IDirectory directoryUtils;
		private readonly IInstallPackageFactory installPackageFactory;
		private readonly ILogger logger;

		public InstallerExtractor(Func<Type, ILogger> loggerFactory, IPath pathUtils, IDirectory directoryUtils, IInstallPackageFactory installPackageFactory)
		{
			Require.NotNull(installPackageFactory, nameof(installPackageFactory));
			Require.NotNull(directoryUtils, nameof(directoryUtils));
			Require.NotNull(pathUtils, "path");
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.pathUtils = pathUtils;
			this.directoryUtils = directoryUtils;
			this.installPackageFactory = installPackageFactory;
			logger = loggerFactory.Invoke(GetType());
		}

		public virtual void ExtractFiles(Uri msiPath, Uri outputPath)
		{
			Require.NotNull(msiPath, nameof(msiPath));
			Require.NotNull(outputPath, nameof(outputPath));
			// A folder is recognized only by lacking an extension: C:\out\data passes, but
			// C:\out\v1.2 is refused because .2 counts as an extension.
			Require.Constraint(() => !pathUtils.HasExtension(outputPath.LocalPath), $"{outputPath.LocalPath} is not a valid folder path");

			CreateFolderIfDoesNotExist(outputPath);

			using (IInstallPackage installPackage = installPackageFactory.Create(msiPath, DatabaseOpenMode.ReadOnly))
			{
				logger.Debug($"Extracting {pathUtils.GetFileName(msiPath.LocalPath)} package content to {outputPath.LocalPath}");
				// The working directory is set before ExtractFiles because that is where the
				// package writes the extracted files.
				installPackage.WorkingDirectory = outputPath.LocalPath;
				installPackage.ExtractFiles();
				logger.Debug($"Extracted {pathUtils.GetFileName(msiPath.LocalPath)} package content to {outputPath.LocalPath}");
			}
		}

		/// <summary>
		/// An existing folder is left as it is; only a missing one is created and logged.
		/// </summary>
		private void CreateFolderIfDoesNotExist(Uri outputPath)
		{
			if (!directoryUtils.Exists(outputPath.LocalPath))
			{
				logger.Info("Creating folder: " + outputPath.LocalPath);
				directoryUtils.CreateDirectory(outputPath.LocalPath);
			}
		}
	}
}

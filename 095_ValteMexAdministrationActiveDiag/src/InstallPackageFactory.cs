/*
 * Opens a Windows Installer package at a local file path in the requested mode and returns it
 * behind the IInstallPackage wrapper, after checking that the Uri is not null, has an extension
 * and is a file Uri.
 */
using System;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Deployment.WindowsInstaller.Package;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
	public class InstallPackageFactory : IInstallPackageFactory
	{
		private readonly IPath pathUtils;

		public InstallPackageFactory(IPath pathUtils)
		{
			Require.NotNull(pathUtils, nameof(pathUtils));
			this.pathUtils = pathUtils;
		}

		public virtual IInstallPackage Create(Uri installerPath, DatabaseOpenMode openMode)
		{
			Require.NotNull(installerPath, nameof(installerPath));
			// A file Uri for C:\pkg\setup.msi passes, but C:\pkg\setup has no extension and is
			// refused.
			Require.Constraint(() => pathUtils.HasExtension(installerPath.LocalPath), $"{installerPath.LocalPath} does not have any extension");
			Require.Constraint(() => installerPath.IsFile, $"{installerPath.LocalPath} is not a valid file path");

			return new InstallPackageWrapper(new InstallPackage(installerPath.LocalPath, openMode));
		}
	}
}

/*
 * Exposes the extract, working-directory and dispose operations of a Windows Installer package
 * through IInstallPackage, passing each call straight to the wrapped package, which it disposes.
 */
using System;
using Microsoft.Deployment.WindowsInstaller.Package;
using ValteMex.Administration.Contract.Utils;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
	public class InstallPackageWrapper : IInstallPackage, IDisposable
	{
		private readonly InstallPackage wrappedPackage;

		public InstallPackageWrapper(InstallPackage wrappedPackage)
		{
			Require.NotNull(wrappedPackage, nameof(wrappedPackage));
			this.wrappedPackage = wrappedPackage;
		}

		public void ExtractFiles()
		{
			wrappedPackage.ExtractFiles();
		}

		public string WorkingDirectory
		{
			get { return wrappedPackage.WorkingDirectory; }
			set { wrappedPackage.WorkingDirectory = value; }
		}

		public void Dispose()
		{
			wrappedPackage.Dispose();
		}
	}
}

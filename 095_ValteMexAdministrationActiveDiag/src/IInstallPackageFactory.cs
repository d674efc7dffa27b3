/*
 * Declares a factory that builds an install package from an installer Uri and a Windows Installer
 * database open mode.
 */
namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    using System;

    using Microsoft.Deployment.WindowsInstaller;

    /// <summary>
    ///     Creates <see cref="IInstallPackage" />
    /// </summary>
    public interface IInstallPackageFactory
    {
        IInstallPackage Create(Uri installerPath, DatabaseOpenMode openMode);
    }
}

/*
 * Exposes the static Windows Installer API from Microsoft.Deployment.WindowsInstaller through the
 * IWindowsInstaller interface by forwarding each call unchanged. It also keeps one per-instance
 * flag that records whether a reboot-required message was seen.
 */
using System.Security;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Common;

namespace ValteMex.Administration.InstallExecutor
{
    public class WindowsInstallerWrapper : IWindowsInstaller
    {
        /// <summary>
        /// Set only through SetRebootRequiredMessageAppeared and never reset, and it is separate
        /// from the installer's own RebootRequired state.
        /// </summary>
        private bool isRebootRequiredMessageAppeared;

        public void SetInternalUI(InstallUIOptions options)
        {
            Microsoft.Deployment.WindowsInstaller.Installer.SetInternalUI(options);
        }

        public void SetExternalUI(ExternalUIRecordHandler handler, InstallLogModes flags)
        {
            Microsoft.Deployment.WindowsInstaller.Installer.SetExternalUI(handler, flags);
        }

        public void InstallProduct(string localFilePath, string commandLine)
        {
            Microsoft.Deployment.WindowsInstaller.Installer.InstallProduct(localFilePath, commandLine);
        }

        public void UninstallProduct(string productCode, string commandLine)
        {
            // Uninstall works by configuring the product to the Absent state, where install level
            // 0 means the default level.
            Microsoft.Deployment.WindowsInstaller.Installer.ConfigureProduct(productCode, 0, InstallState.Absent, commandLine);
        }

        public void EnableLog(InstallLogModes mode, string path, bool append, bool flushEveryLine)
        {
            Microsoft.Deployment.WindowsInstaller.Installer.EnableLog(mode, path, append, flushEveryLine);
        }

        public void SetRebootRequiredMessageAppeared()
        {
            isRebootRequiredMessageAppeared = true;
        }

        public void ApplyPatch(string patchPackage, string commandLine)
        {
            Microsoft.Deployment.WindowsInstaller.Installer.ApplyPatch(patchPackage, commandLine);
        }

        public bool RebootRequiredMessageAppeared => isRebootRequiredMessageAppeared;
        /// <summary>
        /// These two read process-wide static installer state, so every instance returns the same
        /// values.
        /// </summary>
        public bool RebootRequired => Microsoft.Deployment.WindowsInstaller.Installer.RebootRequired;
        public bool RebootInitiated => Microsoft.Deployment.WindowsInstaller.Installer.RebootInitiated;
    }
}

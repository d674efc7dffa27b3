/*
 * Contract mirroring the Microsoft.Deployment.WindowsInstaller API. It covers UI and logging
 * setup, product install, uninstall and patch application, and reboot flags. Callers set the
 * reboot-message flag explicitly, while the reboot required and reboot initiated flags can only be
 * read.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace ValteMex.Administration.Common
{
    public interface IWindowsInstaller
    {
        void SetInternalUI(InstallUIOptions options);
        void SetExternalUI(ExternalUIRecordHandler handler, InstallLogModes flags);

        void InstallProduct(string localFilePath, string commandLine);
        void UninstallProduct(string productCode, string commandLine);
        void EnableLog(InstallLogModes mode, string path, bool append, bool flushEveryLine);

        bool RebootRequiredMessageAppeared { get; }
        void SetRebootRequiredMessageAppeared();

        bool RebootRequired { get; }
        bool RebootInitiated { get; }

        void ApplyPatch(string patchPackage, string commandLine);
    }
}

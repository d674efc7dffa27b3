using System.Security;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Common;

namespace ValteMex.Administration.InstallExecutor
{
    public interface IWindowsInstaller
    {
        void SetInternalUI(InstallUIOptions options);

        void SetExternalUI(ExternalUIRecordHandler handler, InstallLogModes flags);

        void InstallProduct(string localFilePath, string commandLine);

        void UninstallProduct(string productCode, string commandLine);

        void EnableLog(InstallLogModes mode, string path, bool append, bool flushEveryLine);

        void SetRebootRequiredMessageAppeared();

        void ApplyPatch(string patchPackage, string commandLine);

        bool RebootRequiredMessageAppeared { get; }

        bool RebootRequired { get; }

        bool RebootInitiated { get; }
    }
}

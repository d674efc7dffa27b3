/*
 * Contract that initialises the engine and picks a default installation workflow based on an
 * isInjectedPoller flag.
 */
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.Installer
{
    public interface IInstallerEngine
    {
        void Init();

        InstallationWorkflow GetDefaultInstallationWorkflowType(bool isInjectedPoller);
    }
}

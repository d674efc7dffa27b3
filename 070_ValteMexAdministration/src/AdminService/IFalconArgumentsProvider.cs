/*
 * Contract that returns the installer argument string for a given configuration file path.
 * Implementations decide the string's format.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.Session;

namespace ValteMex.Administration.AdminService
{
    public interface IFalconArgumentsProvider
    {
        string GetFalconInstallerArguments(string configFilePath);
    }
}

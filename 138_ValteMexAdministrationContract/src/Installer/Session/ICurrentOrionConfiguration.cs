/*
 * Read-only view of the installed Orion setup: its language, install and log paths, installation
 * type and mode, token, SQL settings, role flags and a URL. Refresh is the only member that is not
 * a property getter, so it is the contract's sole way to request newer values.
 */
using System.Globalization;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.WCF;

namespace ValteMex.Administration.Contract.Installer.Session
{
    public interface ICurrentOrionConfiguration
    {
        CultureInfo Language { get; }

        bool IsOrionInstalled { get; }

        string InstallPath { get; }

        string LogsDir { get; }

        string InstallationType { get; }

        string InstallationMode { get; }

        string UamsToken { get; }

        string EvalInstallType { get; }

        string SqlInstallDir { get; }

        string SqlDataDir { get; }

        string SqlAccountName { get; }

        string SqlCollation { get; }

        string SqlPassword { get; }

        bool IsHaBackup { get; }

        bool IsAdditionalPoller { get; }

        bool IsWebOnly { get; }

        string PelnovoUrl { get; }

        void Refresh();
    }
}

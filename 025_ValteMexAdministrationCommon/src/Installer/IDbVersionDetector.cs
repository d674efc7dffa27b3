/*
 * Contract that detects the installed database version and whether that version is supported.
 */
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IDbVersionDetector
    {
        DbVersions DetectInstalledDatabase();
        ObjectModel.VersionSupportState DetectDatabaseVersionSupportState();
    }
}

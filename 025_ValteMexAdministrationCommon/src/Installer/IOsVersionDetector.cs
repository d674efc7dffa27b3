/*
 * Contract detecting the operating system version, its edition, and whether that version is
 * unknown, known, older or newer.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IOsVersionDetector
    {
        OsVersions DetectOsVersion();
        OsEditionType DetectOsEdition();
        VersionSupportState DetectOsVersionSupportState();
    }
}

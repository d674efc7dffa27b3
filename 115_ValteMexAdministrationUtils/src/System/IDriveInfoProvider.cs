/*
 * Abstracts listing drives as wrapper objects instead of DriveInfo.
 */
using ValteMex.Administration.Utils.Wrappers;

namespace ValteMex.Administration.Utils.System
{
    public interface IDriveInfoProvider
    {
        IDriveInfoWrapper[] GetDrives();
    }
}

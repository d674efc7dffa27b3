/*
 * Exposes four DriveInfo-style members: drive type, readiness, volume label and name.
 */
using System.IO;

namespace ValteMex.Administration.Utils.Wrappers
{
    public interface IDriveInfoWrapper
    {
        DriveType DriveType { get; }
        bool IsReady { get; }
        string VolumeLabel { get; }
        string Name { get; }
    }
}

/*
 * Contract that detects the CPU platform, the CPU count and the CPU frequency as an unsigned
 * number.
 */
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface ICpuDetector
    {
        Platform DetectCpuModel();
        int DetectCpuCount();
        uint DetectCpuFrequency();
    }
}

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    /// <summary>
    /// One pre-install check: returns the warning or blocker it found, or null when there is none.
    /// </summary>
    internal interface IDetector
    {
        WarningOrBlockerInfo Detect(Engine engine);
    }
}

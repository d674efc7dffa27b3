/*
 * Reports a blocker only when WSUS is installed on 64-bit Windows Server 2003, read from a new
 * SystemInformation object on each call. If any of the three checks is false it returns null, and
 * the Engine argument is not used.
 */
namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    internal class WsusDetector : IDetector
    {
        public WarningOrBlockerInfo Detect(Engine engine)
        {
            var systemInfo = new OrionInstallerLib.SystemInformation();
            if (!systemInfo.IsWSUSInstalled || !systemInfo.IsWindowsServer2003 || !systemInfo.Is64BitOS())
                return null;

            var warningOrBlockerInfo = new WarningOrBlockerInfo
            {
                InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker,
                Title = TextContent.InstallationFailureTitle,
                Message = TextContent.WsusOn2003Message
            };

            return warningOrBlockerInfo;
        }
    }
}

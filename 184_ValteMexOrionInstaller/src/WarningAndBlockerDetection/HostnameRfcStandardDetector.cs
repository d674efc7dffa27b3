/*
 * Blocker check: when the machine hostname fails the RFC validation, it returns a blocker with the
 * installation-failure title and the hostname message; otherwise it returns null, meaning there is
 * nothing to report.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    internal class HostnameRfcStandardDetector : IDetector
    {
        public WarningOrBlockerInfo Detect(Engine engine)
        {
            if (!Hostname.VerifyRFCStandard())
            {
                var info = new WarningOrBlockerInfo
                               {
                                   InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker,
                                   Title = TextContent.InstallationFailureTitle,
                                   Message = TextContent.HostnameDoesNotMatchRFCMessage
                               };

                return info;
            }

            return null;
        }
    }
}

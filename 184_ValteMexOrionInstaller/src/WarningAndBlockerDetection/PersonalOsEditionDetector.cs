/*
 * Blocks installation on a personal operating system edition. When OperatingSystemInfo reports
 * one, it returns a blocker carrying the failure title and the personal-edition message; a null
 * result tells the caller that this check found nothing.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValteMex.Orion.InstallerServices;

namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    internal class PersonalOsEditionDetector : IDetector
    {
        public WarningOrBlockerInfo Detect(Engine engine)
        {
            if (OperatingSystemInfo.IsPersonalEdition)
            {
                var info = new WarningOrBlockerInfo
                               {
                                   InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker,
                                   Title = TextContent.InstallationFailureTitle,
                                   Message = TextContent.PersonalEditionNotAllowedMessage
                               };

                return info;
            }

            return null;
        }
    }
}

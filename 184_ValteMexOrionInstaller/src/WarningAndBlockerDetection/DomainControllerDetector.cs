/*
 * Reports a blocker when the machine is a domain controller, and returns null otherwise, meaning
 * nothing to report; the Engine argument is not used.
 */
namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    using ValteMex.Orion.InstallerServices;

    internal class DomainControllerDetector : IDetector
    {
        public WarningOrBlockerInfo Detect(Engine engine)
        {
            if (!OperatingSystemInfo.IsDomainController)
                return null;

            var warningOrBlockerInfo = new WarningOrBlockerInfo
            {
                InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker,
                Title = TextContent.InstallationFailureTitle,
                Message = TextContent.DomainControllerNotAllowedMessage
            };

            return warningOrBlockerInfo;
        }
    }
}

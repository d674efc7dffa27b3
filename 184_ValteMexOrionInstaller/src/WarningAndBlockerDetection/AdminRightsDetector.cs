/*
 * Checks whether the current Windows identity holds the Administrator role and logs the result.
 * When it does not, the check returns a blocker that stops installation; otherwise it returns
 * null, meaning the check passed.
 */
using System.Security.Principal;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    class AdminRightsDetector : IDetector
    {
        public WarningOrBlockerInfo Detect(Engine engine)
        {
            WindowsIdentity id = WindowsIdentity.GetCurrent();
            WindowsPrincipal p = new WindowsPrincipal(id);
            // Under UAC, IsInRole(Administrator) is true only for an elevated token, so an
            // unelevated administrator is also blocked.
            bool hasAdminRole = (p.IsInRole(WindowsBuiltInRole.Administrator));

            engine.Log(LogLevel.Verbose, $"Elevated (admin): {hasAdminRole}");

            if (!hasAdminRole)
            {
                // User has no admin rights, the check failed => add message
                WarningOrBlockerInfo bi = new WarningOrBlockerInfo()
                {
                    InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker,
                    Title = TextContent.InstallationFailureTitle,
                    Message = TextContent.RequiresAdminRightsMessage
                };
                // Callers treat a null return as success, so only the failing case produces an
                // object.
                return bi;
            }
            
            // Check succeeded, no message is displayed
            return null;
        }
    }
}

/*
 * Reports a blocker, with its title and message text, when system information says the platform is
 * not a supported FIPS platform; otherwise Detect returns null.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using OrionInstallerLib;

namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    internal class FipsDetector : IDetector
    {
		
	    public WarningOrBlockerInfo Detect(Engine engine)
	    {
	        var systemInfo = new OrionInstallerLib.SystemInformation();

            if (systemInfo.IsSupportedFipsPlatform == false)
            {
                return new WarningOrBlockerInfo
                {
                    InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker,
                    Title = TextContent.FipsOnWin2008sp1Title,
                    Message = TextContent.FipsOnWin2008sp1Message
                };
            }
	        return null;
		}
	}
}

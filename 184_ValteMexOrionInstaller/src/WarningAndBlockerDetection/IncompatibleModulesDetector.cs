/*
 * Blocks installation when any of three registry keys holds a Version value: one application
 * monitor key and two wireless monitor keys. In that case it returns a blocker with a localized
 * title and message; otherwise it returns null.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using ValteMex.Orion.InstallerServices;
using ValteMex.Orion.InstallerServices.ServiceInterfaces;

namespace ValteMex.Orion.Installer.WarningAndBlockerDetection
{
    class IncompatibleModulesDetector : IDetector
    {
        private const string ApplicationMonitorKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex\Orion\Application Monitor";
        private const string WirelessNetowrkMonitor80Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Wireless Networks Management Pack";
        private const string WirelessNetowrkMonitor85Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\ValteMex\Orion\Wireless Monitor";

        public WarningOrBlockerInfo Detect(Engine engine)
        {
            // Registry.GetValue returns null when the key or the value is missing, so any Version
            // value present, whatever its content, triggers the blocker. Checking stops at the
            // first key that has one.
            if (Registry.GetValue(ApplicationMonitorKey, "Version", null) != null ||
                Registry.GetValue(WirelessNetowrkMonitor80Key, "Version", null) != null ||
                Registry.GetValue(WirelessNetowrkMonitor85Key, "Version", null) != null)
                return new WarningOrBlockerInfo {InfoType = WarningOrBlockerInfo.InfoTypeEnum.Blocker, Title = TextContent.IncompatibleModulesError_Title, Message = TextContent.IncompatibleModulesError_Message};
            return null;
        }
    }
}

using System;
using System.Runtime.InteropServices;

namespace ValteMex.NTM.Client.UserControls.ActiveButtons.Utils
{
    /// <summary>
    /// What the themes ask of the desktop: whether desktop composition (Aero glass) is on, and the
    /// operating system version as major.minor. Where the desktop window manager library is
    /// absent, composition counts as off.
    /// </summary>
    internal static class Win32
    {
        [DllImport("dwmapi.dll", EntryPoint = "DwmIsCompositionEnabled")]
        private static extern int DwmIsCompositionEnabledNative(out bool enabled);

        public static bool DwmIsCompositionEnabled
        {
            get
            {
                try
                {
                    bool enabled;
                    return DwmIsCompositionEnabledNative(out enabled) == 0 && enabled;
                }
                catch (DllNotFoundException)
                {
                    return false;
                }
                catch (EntryPointNotFoundException)
                {
                    return false;
                }
            }
        }

        public static double version
        {
            get
            {
                var v = Environment.OSVersion.Version;
                return v.Major + v.Minor / 10.0;
            }
        }
    }
}

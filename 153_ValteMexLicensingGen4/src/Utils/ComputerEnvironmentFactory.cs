/*
 * Chooses the Windows environment reader on Win32NT platforms and the Linux reader on every other
 * platform.
 */
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal static class ComputerEnvironmentFactory
    {
        public static IComputerEnvironment Create()
        {
            if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
                return new ComputerEnvironmentLinux();
            return new ComputerEnvironmentWindows();
        }
    }
}

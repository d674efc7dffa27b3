using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal static class ComputerEnvironmentFactory
    {
        /// <summary>
        /// Always returns the Windows implementation.
        /// </summary>
        public static IComputerEnvironment Create()
        {
            return new ComputerEnvironmentWindows();
        }
    }
}

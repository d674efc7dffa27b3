using Microsoft.Win32;

namespace ValteMex.Common.Utility
{
    /// <summary>
    /// Registry keys opened in the 32-bit view, where the product keeps its settings.
    /// </summary>
    public static class RegistryHelper
    {
        /// <summary>
        /// HKLM\SOFTWARE in the 32-bit view; the caller disposes it.
        /// </summary>
        public static RegistryKey LocalMachineSoftware32
        {
            get
            {
                using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    return localMachine.OpenSubKey("SOFTWARE", false);
            }
        }
    }
}

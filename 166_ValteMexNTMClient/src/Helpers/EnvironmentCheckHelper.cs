/*
 * Checks two prerequisites before the client goes on: that WMI answers a simple query, and that a
 * companion application is registered under HKEY_LOCAL_MACHINE. Both registry methods choose the
 * key by operating system bitness, log failures instead of throwing, and return false or null. A
 * failed WMI check also shows a modal error dialog whose close action ends the process.
 */
using System;
using Microsoft.Win32;
using System.Management;
using System.Windows.Forms;
using System.Linq;
using ValteMex.NTM.Client.UserControls;
using ValteMex.NTM.Common;
using ValteMex.Logging;
using ValteMex.NTM.Client.Properties;

namespace ValteMex.NTM.Client.Helpers
{
    class EnvironmentCheckHelper
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Checks WMI status
        /// </summary>
        /// <returns>
        ///  true if WMI is OK
        ///  otherwise false
        /// </returns>
        public static bool CheckWmiStatus()
        {
            try
            {
                // The query result is discarded. Enumerating it through FirstOrDefault forces the
                // WMI call, so a broken WMI repository surfaces as an exception caught below.
                var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
                searcher.Get()
                    .OfType<ManagementObject>()
                    .Select(x => x.GetPropertyValue("Caption"))
                    .FirstOrDefault();
            }
            catch (Exception err)
            {
                Log.ErrorFormat("The WMI status check failed (corruption is possible). Error details: {0}", err.Message);
                // When the close action runs, it ends the process with exit code 0. The false
                // below reaches the caller only if ShowDialog returns without that action having
                // run.
                new CustomMessageBox(BoxType.Simple)
                {
                    HeaderText = Resources.LSGUICODE_AB0_11,
                    Title = Resources.LSGUICODE_AB0_17,
                    Image = Resources.error_icon_windows,
                    Description = String.Empty,
                    PreLinkText = String.Empty,
                    LinkText = Resources.LSGUICODE_AB0_14,
                    Link = Resources.LSGUICODE_AB0_15,
                    DlgBtnCloseText = Resources.LSGUICODE_AC0_4,
                    OnCloseAction = () => Environment.Exit(0)
                }.ShowDialog();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Network Atlas installation check
        /// </summary>
        /// <returns>true if Network Atlas is installed otherwise false</returns>
        public static bool CheckNetworkAtlasStatus()
        {
            string subkeyName = Environment.Is64BitOperatingSystem
                                ? NTM.Common.Registry.NetworkAtlasx64
                                : NTM.Common.Registry.NetworkAtlas;
            try
            {
                // LocalMachine.OpenSubKey takes a path relative to the hive, so the hive prefix in
                // the configured key name is stripped. A null result means the key is absent and
                // falls through to false.
                if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subkeyName.Replace("HKEY_LOCAL_MACHINE\\", string.Empty)) != null)
                {
                    return true;
                }
            }
            catch (Exception err)
            {
                Log.ErrorFormat("Failed to get registry key '{0}'. Error details: {1}", subkeyName, err.Message);
            }

            return false;
        }

        /// <returns>Network Atlas executable file path or null</returns>
        public static string GetNetworkAtlasPath()
        {
            string subkeyName = Environment.Is64BitOperatingSystem
                                ? NTM.Common.Registry.NetworkAtlasx64
                                : NTM.Common.Registry.NetworkAtlas;
            try
            {
                // Registry.GetValue, unlike OpenSubKey, takes the full key name including the
                // hive. It returns null when the key or value is missing. Path.Combine then throws
                // on the null directory, or the cast throws on a non-string value, and the catch
                // turns either failure into a null result.
                return System.IO.Path.Combine((string)Microsoft.Win32.Registry.GetValue(subkeyName, "InstallDir", null), "NetworkAtlas.exe");
            }
            catch (Exception err)
            {
                Log.ErrorFormat("Failed to get Network Atlas installation directory from registry. Error details: {0}", err.Message);
            }

            return null;
        }
    }
}

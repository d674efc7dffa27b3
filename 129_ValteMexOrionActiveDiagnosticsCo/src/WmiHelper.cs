/*
 * Runs WMI queries against the local or a remote machine and returns one property of the first
 * result as a string. GetQueryScope picks the local namespace when the server name equals this
 * host's DNS name, and a UNC-style namespace path otherwise. Both query helpers log failures and
 * return null.
 */
using ValteMex.Logging;
using System;
using System.Linq;
using System.Management;
using System.Net;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public static class WmiHelper
    {
        private static readonly Log Log = new Log();

        public static string GetOsParameter(string serverName, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(GetQueryScope(serverName), "SELECT * FROM Win32_OperatingSystem"))
                {
                    using (var managementObject = searcher.Get())
                    {
                        ManagementObject mo = managementObject.OfType<ManagementObject>().FirstOrDefault();
                        if (mo != null)
                        {
                            // A null property value makes ToString throw, which is caught and
                            // logged, so the caller sees null just as it would for no result.
                            return mo[property].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Unable to get OS property \"{property}\" from {serverName}", ex);
            }

            return null;
        }

        public static string GetFileParameter(string serverName, string filePath, string property)
        {
            // Backslashes are doubled and single quotes escaped so the path fits inside a quoted
            // WQL string; for example, C:\a'b becomes C:\\a\'b.
            var filePathConverted = filePath.Replace("\\", "\\\\").Replace("'", "\\'");
            var query = $"SELECT * FROM CIM_DATAFILE WHERE Name = '{filePathConverted}'";

            try
            {
                using (var searcher = new ManagementObjectSearcher(GetQueryScope(serverName), query))
                {
                    using (var managementObject = searcher.Get())
                    {
                        ManagementObject mo = managementObject.OfType<ManagementObject>().FirstOrDefault();
                        if (mo != null)
                        {
                            return mo[property].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Unable to get file property \"{0}\" on {1}: {2}", property, filePath, ex);
            }
            return null;
        }

        internal static string GetQueryScope(string serverName)
        {
            // This is an exact, case-sensitive comparison with the host name, so an FQDN or a
            // differently cased name for this machine is queried as if it were remote.
            if (serverName.Equals(Dns.GetHostName()))
            {
                return @"root\CIMV2";
            }
            else
            {
                return @"\\" + serverName + @"\root\CIMV2";
            }
        }
    }
}

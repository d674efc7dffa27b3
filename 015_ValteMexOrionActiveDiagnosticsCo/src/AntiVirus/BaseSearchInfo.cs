/*
 * Base for the antivirus searchers: a caller sets a prefix list, calls RunSearch to get matching
 * ProgramInfo items, and uses OwnType to name the source in logs. The static
 * ProcessServiceQueryInstances then marks found products as running from the local Win32_Service
 * list.
 */
using System.Collections.Generic;
using System.Management;

using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;

namespace ValteMex.Orion.ActiveDiagnostics.Core.AntiVirus
{
    internal abstract class BaseSearchInfo
    {
        public abstract void SetFilterStringList(List<string> inList);

        public abstract List<ProgramInfo> RunSearch();

        // Used mostly for logs
        public abstract string OwnType { get; }

        /// <summary>
        /// Sets IsRunning to true when any service whose Caption starts with the product's
        /// SearchString reports Started as "True"; it never sets the flag back to false. The whole
        /// service collection is walked once per product.
        /// </summary>
        public static void ProcessServiceQueryInstances(List<ProgramInfo> installedAntiVirusProducts)
        {
            using (var avSearcher = new ManagementObjectSearcher(@"\\" + System.Environment.MachineName + @"\root\CIMV2", "select * from Win32_Service"))
            using (var avCollection = avSearcher.Get())
            {
                foreach (var installedProduct in installedAntiVirusProducts)
                {
                    if (avCollection != null && avCollection.Count > 0)
                    {
                        foreach (ManagementObject avInfo in avCollection)
                        {
                            if (avInfo["Caption"].ToString().StartsWith(installedProduct.SearchString) && avInfo["Started"].ToString().Equals("True"))
                            {
                                installedProduct.IsRunning = true;
                            }
                        }
                    }
                }
            }
        }
    }
}

using System;
using System.Management;
using ValteMex.Orion.Common;

namespace ValteMex.Diagnostics.Tasks.Extension.NonTasks
{
    internal class EnvironmentInfoHelper
    {
        /// <summary>
        /// Combines a friendly OS name with the raw version string, for example "Name (Microsoft
        /// Windows NT 6.3.9600.0)".
        /// </summary>
        public static string GetOSVersion() => string.Format("{0} ({1})", OSVersionHelper.GetOSName(), Environment.OSVersion.VersionString);

        public static string GetCPUManufacturer()
        {
            return GetEnvParamValue("Win32_Processor", "Manufacturer");
        }

        public static string GetCPURunningSpeed()
        {
            return GetEnvParamValue("Win32_Processor", "CurrentClockSpeed") + " Mhz";
        }
        /// <summary>
        /// Provides the percentage of usage from all installed CPU/s.
        /// </summary>
        public static string GetCPUCurrentUssage()
        {
            // Average load across all processor instances; for example, loads 30 and 50 give "40
            // %".
            return GetAvgEnvParamValues("Win32_Processor", "LoadPercentage").ToString() + " %";
        }
        public static string GetCPUName()
        {
            return GetEnvParamValue("Win32_Processor", "Name");
        }
        /// <summary>
        /// Total physical memory in current computer
        /// </summary>
        public static string GetPhysicalMemoryInfo()
        {
            // Sums Capacity in bytes over every memory module, then converts to MB: two 8 GiB
            // modules give 16384 MB.
            return ((GetEnvParamValues("Win32_PhysicalMemory", "Capacity") / (1024 * 1024))).ToString() + " MB";
        }
        /// <summary>
        /// The amount of physical memory, in kilobytes, currently unused and available.
        /// </summary>
        public static string GetFreeVisiblePhysicalMemoryInfo()
        {
            // The WMI value is in kilobytes, so dividing by 1024 gives MB; integer division drops
            // the remainder.
            return (GetEnvParamValues("Win32_OperatingSystem", "FreePhysicalMemory") / (1024)).ToString() + " MB";
        }
        /// <summary>
        /// The amount of virtual memory, in kilobytes, that is currently unused and available.
        /// </summary>
        public static string GetFreeVisibleVirtualMemoryInfo()
        {
            return (GetEnvParamValues("Win32_OperatingSystem", "FreeVirtualMemory") / (1024)).ToString() + " MB";
        }
        /// <summary>
        /// The virtual memory files currently unused and available.
        /// </summary>
        public static string GetFreeSpaceInPagingFilesInfo()
        {
            return (GetEnvParamValues("Win32_OperatingSystem", "FreeSpaceInPagingFiles") / (1024)).ToString() + " MB";
        }
        /// <summary>
        /// Provides the number of logical processors from all CPU/s instaled in current machine.
        /// </summary>
        public static string GetNumberOfLogicalProcessors()
        {
            return GetEnvParamValue("Win32_Processor", "NumberOfLogicalProcessors");
        }
        /// <summary>
        /// Provides the number of cores from all CPU/s instaled in current machine.
        /// </summary>
        public static string GetNumberOfCores()
        {
            return GetEnvParamValue("Win32_Processor", "NumberOfCores");
        }
        public static string GetCurrentTimeZoneName()
        {
            var timeZone = TimeZone.CurrentTimeZone;
            // Takes the offset at the current local time, so it includes daylight saving while
            // that is in effect.
            var offset = timeZone.GetUtcOffset(DateTime.Now);

            // TimeSpan prints its own minus sign, so only non-negative offsets get "+", for
            // example "UTC+02:00:00".
            var utcDiff = (offset < TimeSpan.Zero ? offset.ToString() : ("+" + offset));

            return $"{timeZone.StandardName} (UTC{utcDiff})";
        }

        internal static string GetEnvParamValue(string variable, string property)
        {
            string result = string.Empty;

            // execute query
            ManagementClass searcher = new ManagementClass(variable);

            // get result
            foreach (var entry in searcher.GetInstances())
            {
                // Keeps the first instance with a non-empty value; later instances are ignored.
                if (result == string.Empty)
                {
                    result = entry.Properties[property].Value.ToString();
                }
            }

            return result;
        }

        internal static long GetEnvParamValues(string variable, string property)
        {
            // execute query
            ManagementClass searcher = new ManagementClass(variable);

            var entries = searcher.GetInstances();

            long result = 0;

            // get result
            foreach (var entry in entries)
            {
                // Convert.ToInt64 turns a null property into 0, so a missing value adds nothing to
                // the sum.
                result += Convert.ToInt64(entry.Properties[property].Value);
            }

            return result;
        }

        internal static float GetAvgEnvParamValues(string variable, string property)
        {
            // execute query
            ManagementClass searcher = new ManagementClass(variable);

            var entries = searcher.GetInstances();

            long result = 0;

            // get result
            foreach (var entry in entries)
            {
                result += Convert.ToInt64(entry.Properties[property].Value);
            }

            // With no instances, float division gives NaN, not an exception.
            return result / (float)entries.Count;
        }
    }
}

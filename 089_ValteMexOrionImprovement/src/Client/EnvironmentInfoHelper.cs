/*
 * Reads hardware and system figures through WMI and formats each as display text with a unit
 * suffix. Each public getter passes a WMI class name and a property to one of three helpers. One
 * helper takes the value from the first instance that yields non-empty text, one sums the property
 * over all instances, and one averages it. Every call queries WMI again, and nothing is cached.
 */
using System;
using System.Management;
using ValteMex.Orion.Common;

namespace ValteMex.OrionImprovement.Client
{
    public class EnvironmentInfoHelper
    {
        #region CPU information

        public static string GetCPUManufacturer() { return GetEnvParamValue("Win32_Processor", "Manufacturer"); }

        public static string GetCPURunningSpeed() { return GetEnvParamValue("Win32_Processor", "CurrentClockSpeed") + " Mhz"; }

        /// <summary>
        /// LoadPercentage is averaged across processor instances, so two processors at 20 and 60
        /// report "40 %".
        /// </summary>
        public static string GetCPUCurrentUssage() { return GetAvgEnvParamValues("Win32_Processor", "LoadPercentage").ToString() + " %";  }

        public static string GetCPUName() { return GetEnvParamValue("Win32_Processor", "Name"); }

        /// <summary>
        /// Capacity is summed over all memory modules and divided by 1024*1024. Two modules of
        /// 8589934592 each give 17179869184 / 1048576 = "16384 MB".
        /// </summary>
        public static string GetPhysicalMemoryInfo() { return (GetEnvParamValues("Win32_PhysicalMemory", "Capacity") / (1024 * 1024)).ToString() + " MB"; }

        #endregion

        #region Memory

        /// <summary>
        /// The summed reading is divided by 1024 with integer division, so 2097152 shows as "2048
        /// MB" and any remainder is dropped.
        /// </summary>
        public static string GetFreeVisiblePhysicalMemoryInfo() { return (GetEnvParamValues("Win32_OperatingSystem", "FreePhysicalMemory") / (1024)).ToString() + " MB"; }

        public static string GetFreeVisibleVirtualMemoryInfo() { return (GetEnvParamValues("Win32_OperatingSystem", "FreeVirtualMemory") / (1024)).ToString() + " MB"; }

        public static string GetFreeSpaceInPagingFilesInfo() { return (GetEnvParamValues("Win32_OperatingSystem", "FreeSpaceInPagingFiles") / (1024)).ToString() + " MB"; }

        #endregion

        #region Processor 

        public static string GetNumberOfLogicalProcessors() { return GetEnvParamValue("Win32_Processor", "NumberOfLogicalProcessors"); }

        public static string GetNumberOfCores() { return GetEnvParamValue("Win32_Processor", "NumberOfCores"); }

        #endregion

        #region Other

        public static string GetOSVersion() { return String.Format("{0} ({1})", OSVersionHelper.GetOSName(), Environment.OSVersion.VersionString); }

        public static string GetCurrentTimeZoneName()
        {
            var timeZone = TimeZone.CurrentTimeZone;
            var offset = timeZone.GetUtcOffset(DateTime.Now);
            // TimeSpan.ToString already prints a leading minus for negative offsets, so only zero
            // and positive offsets need the added "+". For example, -05:00:00 stays as is and
            // 01:00:00 becomes +01:00:00.
            var offsetText = offset < TimeSpan.Zero ? offset.ToString() : "+" + offset.ToString();

            // The offset is taken for the current moment, but the name is always the standard-time
            // name.
            return String.Format("{0} (UTC{1})", timeZone.StandardName, offsetText);
        }

        #endregion

        #region private function

        internal static string GetEnvParamValue(string variable, string property)
        {
            var value = string.Empty;

            var env = new ManagementClass(variable);

            foreach (var o in env.GetInstances())
            {
                // After a non-empty value is found, the remaining instances are still enumerated
                // but ignored. An instance whose value prints as empty text keeps the search
                // going.
                if (value == string.Empty)
                {
                    value = o.Properties[property].Value.ToString();
                }
            }
            return value;
        }

        internal static long GetEnvParamValues(string variable, string property)
        {
            var env = new ManagementClass(variable);
            var objCol = env.GetInstances();
            long  value = 0;
            
            foreach (var o in objCol)
            {
                // Convert.ToInt64 maps a null property value to 0, so an instance without a
                // reading adds nothing to the sum.
                value += Convert.ToInt64(o.Properties[property].Value);
            }
            return value;
        }

        internal static float GetAvgEnvParamValues(string variable, string property)
        {
            var env = new ManagementClass(variable);
            var objCol = env.GetInstances();
            long value = 0;

            foreach (var o in objCol)
            {
                value += Convert.ToInt64(o.Properties[property].Value);
            }
            // Floating-point division keeps the fraction, so loads of 30 and 45 average to 37.5.
            return value / (float)objCol.Count;
        }

        #endregion
    }
}

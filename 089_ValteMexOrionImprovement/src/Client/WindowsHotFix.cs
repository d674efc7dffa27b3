/*
 * Queries the WMI class Win32_QuickFixEngineering for installed Windows updates and returns one
 * entry per instance whose HotFixID is not blank. Duplicate IDs are kept, and WMI errors propagate
 * to the caller.
 */
using System;
using System.Linq;
using System.Management;

namespace ValteMex.OrionImprovement.Client
{
    public class WindowsHotFix
    {
        public string HotFixID { get; set; }

        public static WindowsHotFix[] CollectWindowsHotFixes()
        {
            var cls = new ManagementClass("Win32_QuickFixEngineering");
            return cls
                .GetInstances()
                .Cast<ManagementBaseObject>()
                .Select(instance => Convert.ToString(instance.Properties["HotFixID"].Value))
                .Where(hotfixID => !String.IsNullOrWhiteSpace(hotfixID))
                .Select(hotfixID => new WindowsHotFix { HotFixID = hotfixID })
                .ToArray();
        }
    }
}

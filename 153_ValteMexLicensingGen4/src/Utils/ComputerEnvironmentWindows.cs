/*
 * Reads machine-identity values on Windows. The serial number and label come from the volume
 * holding the system directory, via GetVolumeInformation. Owner and company come from the
 * local-machine registry. Nothing is cached, so each property read makes a fresh native or
 * registry call. Both volume properties throw ApplicationException when the native call fails.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal class ComputerEnvironmentWindows : IComputerEnvironment
    {
        public int VolumeSerialNumber
        {
            get
            {
                int volumeSerialNumber;
                int dummy1;
                int dummy2;
                // GetPathRoot turns a path such as C:\Windows\System32 into C:\, the
                // root-with-backslash form that GetVolumeInformation takes.
                var systemDirectory = Path.GetPathRoot(Environment.SystemDirectory);
                // The name and file-system buffers are passed as null with size 0, so only the
                // serial is requested. The two other outs are ignored.
                bool success = SafeNativeMethods.GetVolumeInformation(systemDirectory, null, 0, out volumeSerialNumber,
                    out dummy1, out dummy2, null, 0);
                
                if (!success)
                {
                    throw new ApplicationException("Error getting volume serial number");
                }

                return volumeSerialNumber;
            }
        }

        public string VolumeName
        {
            get
            {
                var systemDirectory = Path.GetPathRoot(Environment.SystemDirectory);
                // A label longer than the 50-character capacity passed as the buffer size can't be
                // returned in full.
                StringBuilder volumeName = new StringBuilder(50);
                int dummy1;
                int dummy2;
                int dummy3;
                bool success = SafeNativeMethods.GetVolumeInformation(systemDirectory, volumeName, volumeName.Capacity, out dummy1,
                    out dummy2, out dummy3, null, 0);
                
                if (!success)
                {
                    throw new ApplicationException("Error getting volume serial number");
                }

                return volumeName.ToString();
            }
        }

        public string Owner
        {
            get
            {
                // The key path is picked by platform, and the Win32NT case selects the Windows NT
                // CurrentVersion key. The key is opened read-only, since the second argument is
                // false.
                string keyName = (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    ? @"software\Microsoft\Windows NT\CurrentVersion"
                    : @"software\Microsoft\Windows\CurrentVersion";
                return (string)Registry.LocalMachine.OpenSubKey(keyName, false).GetValue("RegisteredOwner");
            }
        }

        public string Company
        {
            get
            {
                string keyName = (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    ? @"software\Microsoft\Windows NT\CurrentVersion"
                    : @"software\Microsoft\Windows\CurrentVersion";
                return (string)Registry.LocalMachine.OpenSubKey(keyName, false).GetValue("RegisteredCompany");
            }
        }
    }
}

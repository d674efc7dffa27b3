/*
 * Reads machine-identifying values: the serial number and label of the volume holding the Windows
 * system directory, through the native GetVolumeInformation call, and the registered owner and
 * company from the local-machine registry. The volume properties throw ApplicationException when
 * the native call reports failure. The registry properties pick the Windows NT CurrentVersion key
 * on NT platforms and the Windows CurrentVersion key otherwise. Nothing is cached, and each
 * property access queries the system again.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using ValteMex.Logging;
using System.Security.Principal;
using Microsoft.Win32;

namespace ValteMex.Licensing.Gen4.Utils
{
    public static class ComputerEnvironment
    {
        public static int VolumeSerialNumber
        {
            get
            {
                int serialNumber;
                int rootPathLength;
                int fileSystemFlags;
                // For a system directory of C:\Windows\System32, GetPathRoot gives C:\. The name
                // buffer is null with length 0 because only the serial is wanted. A serial with
                // its high bit set comes back as a negative int.
                if (!SafeNativeMethods.GetVolumeInformation(Path.GetPathRoot(Environment.SystemDirectory), null, 0, out serialNumber, out rootPathLength, out fileSystemFlags, null, 0))
                {
                    throw new ApplicationException("Error getting volume serial number");
                }
                return serialNumber;
            }
        }

        public static string VolumeName
        {
            get
            {
                string rootPath = Path.GetPathRoot(Environment.SystemDirectory);
                // The builder's capacity is passed as the buffer size, so the native call is told
                // it may write up to 50 characters.
                StringBuilder volumeName = new StringBuilder(50);
                // One dummy variable receives all three unneeded outputs.
                int notUsed;
                if (!SafeNativeMethods.GetVolumeInformation(rootPath, volumeName, volumeName.Capacity, out notUsed, out notUsed, out notUsed, null, 0))
                {
                    throw new ApplicationException("Error getting volume serial number");
                }
                return volumeName.ToString();
            }
        }

        public static string Owner
        {
            get
            {
                string regKeyPath;
                // Win32NT is the platform value for NT-based Windows.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    regKeyPath = "software\\Microsoft\\Windows NT\\CurrentVersion";
                }
                else
                {
                    regKeyPath = @"software\Microsoft\Windows\CurrentVersion";
                }
                // The key is opened read-only. GetValue returns null when the value name is
                // absent, and the string cast passes that null through.
                return (string)Registry.LocalMachine.OpenSubKey(regKeyPath, false).GetValue("RegisteredOwner");
            }
        }

        public static string Company
        {
            get
            {
                string regKeyPath;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    regKeyPath = "software\\Microsoft\\Windows NT\\CurrentVersion";
                }
                else
                {
                    regKeyPath = @"software\Microsoft\Windows\CurrentVersion";
                }
                return (string)Registry.LocalMachine.OpenSubKey(regKeyPath, false).GetValue("RegisteredCompany");
            }
        }
    }
}

/*
 * Reads machine details from Windows: the system volume's serial number and label through the
 * native volume-information call, and the registered owner and company from the registry under
 * HKEY_LOCAL_MACHINE. Each property queries afresh on every get; nothing is cached.
 */
using System;
using System.IO;

namespace ValteMex.Licensing.Framework
{
    internal static class ComputerEnvironment
    {
        public static int VolumeSerialNumber
        {
            get
            {
                // Uses the root of the system directory, e.g. C:\Windows\system32 gives C:\, so
                // the serial belongs to the volume holding Windows.
                String drivePath = Path.GetPathRoot(System.Environment.SystemDirectory);
                int volumeSerialNumber, maximumComponentLength, fileSystemFlags;

                // Only the serial is wanted, so the name and file-system buffers are passed as
                // null with size 0; a false return becomes an ApplicationException.
                if (!SafeNativeMethods.GetVolumeInformation(drivePath, null, 0, out volumeSerialNumber, out maximumComponentLength, out fileSystemFlags, null, 0))
                {
                    throw new System.ApplicationException("Error getting volume serial number");
                }

                return volumeSerialNumber;
            }
        }

        public static string VolumeName
        {
            get
            {
                String drivePath = Path.GetPathRoot(System.Environment.SystemDirectory);
                System.Text.StringBuilder sb = new System.Text.StringBuilder(50);

                int VSerialNbr, MaxCLength, FileSF;

                // The builder's capacity of 50 is passed as the buffer size so the label is
                // written into sb; failure throws with the same text as the serial lookup.
                if (!SafeNativeMethods.GetVolumeInformation(drivePath, sb, sb.Capacity, out VSerialNbr, out MaxCLength, out FileSF, null, 0))
                {
                    throw new System.ApplicationException("Error getting volume serial number");
                }

                return sb.ToString();
            }
        }

        public static string Owner
        {
            get
            {
                string strSubKey;

                // Win32NT selects the Windows NT key; any other platform reads the older Windows
                // CurrentVersion key.
                if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                {
                    strSubKey = "software\\Microsoft\\Windows NT\\CurrentVersion";
                }
                else
                {
                    strSubKey = "software\\Microsoft\\Windows\\CurrentVersion";
                }

                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strSubKey, false);
                // GetValue yields null when the value is absent, so the owner may be null.
                string strOwner = (string)rk.GetValue("RegisteredOwner");
                return strOwner;
            }
        }

        public static string Company
        {
            get
            {
                string strSubKey;

                if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                {
                    strSubKey = "software\\Microsoft\\Windows NT\\CurrentVersion";
                }
                else
                {
                    strSubKey = "software\\Microsoft\\Windows\\CurrentVersion";
                }

                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strSubKey, false);
                // Same lookup as Owner, reading RegisteredCompany instead.
                string strCompany = (string)rk.GetValue("RegisteredCompany");
                return strCompany;
            }

        }
    }
}

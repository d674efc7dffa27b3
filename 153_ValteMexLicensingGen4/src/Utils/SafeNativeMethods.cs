/*
 * Declares the kernel32 GetVolumeInformation call, which reads a volume's name, serial number and
 * file system details.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// rootPathName needs a trailing backslash, as in C:\; returns false on failure.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool GetVolumeInformation(
            string rootPathName,
            StringBuilder volumeName,
            int volumeNameSize,
            out int volumnSerial,
            out int maximumComponentLength,
            out int fileSystemFlags,
            StringBuilder fileSystemNameBuffer,
            int fileSystemNameSize);
    }
}

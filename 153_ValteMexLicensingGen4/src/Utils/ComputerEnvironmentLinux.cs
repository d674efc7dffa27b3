/*
 * Supplies machine-identity values outside Windows. The volume number is a hash of the
 * ID_SERIAL_SHORT line that udevadm reports for /dev/sda. The volume name is the root filesystem's
 * label, and owner and company are empty. The volume number is computed once and then held in a
 * static field shared by all instances.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using System;
using System.Diagnostics;
using System.IO;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal class ComputerEnvironmentLinux : IComputerEnvironment
    {
        /// <summary>
        /// The field stays null until the first read of VolumeSerialNumber fills it.
        /// </summary>
        private static int? s_volumeSerialNumber;

        public int VolumeSerialNumber
        {
            get
            {
                if(s_volumeSerialNumber == null)
                {
                    s_volumeSerialNumber = GetVolumeSerialNumber();
                }

                return (int)s_volumeSerialNumber;
            }
        }

        public string VolumeName
        {
            get
            {
                var dnf = new DriveInfo("/");
                return dnf.VolumeLabel;
            }
        }

        public string Owner => string.Empty;

        public string Company => string.Empty;

        private static int GetVolumeSerialNumber()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = "/bin/bash",
                Arguments = "-c \"udevadm info --query=all --name=/dev/sda | grep ID_SERIAL_SHORT\"",
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };

            var proc = new Process
            {
                StartInfo = startInfo,
            };

            using (proc)
            {
                proc.Start();
                string output = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();

                // The number is the hash of the whole captured output, not a parsed serial. Empty
                // output, when nothing matched, still hashes to a value instead of failing.
                return output.GetHashCode();
            }
        }
    }
}

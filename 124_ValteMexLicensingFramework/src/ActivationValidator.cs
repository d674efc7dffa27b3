/*
 * Validates a machine-info string of the form key or key:checksum, where both parts are Base64 and
 * the separator is the public MACHINE_INFO_SEPARATOR. CheckMachineInfo first requires the key to
 * decode to 48 bytes. When a checksum part is present, it compares that part with
 * ComputeMachineInfoChecksum of the key text, and it reports the first failing check as a
 * CheckResult.
 */
using System;
using System.Text;

namespace ValteMex.Licensing.Framework
{
    public class ActivationValidator
    {
        public enum CheckResult
        {
            VALID = 0,
            INVALID,
            TYPO,
            MACHINEKEYLENGTH
        }

        public static string MACHINE_INFO_SEPARATOR = ":";
        
        /// <summary>
        /// Hashes the ASCII bytes of the Base64 key text itself, not its decoded bytes; null or
        /// empty input throws.
        /// </summary>
        public static byte[] ComputeMachineInfoChecksum(string machineInfo)
        {
            if (string.IsNullOrEmpty(machineInfo))
            {
                throw new ArgumentNullException("machineInfo");
            }

            Crc32 crc32 = new Crc32();

            byte[] textBytes = Encoding.ASCII.GetBytes(machineInfo);
            byte[] checksumBytes = crc32.ComputeHash(textBytes);

            return checksumBytes;
        }
        
        public static CheckResult CheckMachineInfo(string machineInfo)
        {
            if(string.IsNullOrEmpty(machineInfo))
            {
                return CheckResult.INVALID;
            }

            string[] machineInfoComponents = machineInfo.Split(MACHINE_INFO_SEPARATOR.ToCharArray());

            // machinekey must be 48 bytes long
            try
            {
                // A 48-byte key is 64 Base64 characters (48 / 3 * 4). Text that is not valid
                // Base64 lands in the catch and is also reported as a length error.
                if (Convert.FromBase64String(machineInfoComponents[0]).Length != 48)
                {
                    return CheckResult.MACHINEKEYLENGTH;
                }
            }
            catch
            {
                return CheckResult.MACHINEKEYLENGTH;
            }

            // Without a separator the key alone is judged VALID; the checksum comparison runs only
            // when a second part exists.
            if (machineInfoComponents.Length > 1)
            {
                byte[] originalChecksumBytes = ComputeMachineInfoChecksum(machineInfoComponents[0]);
                byte[] drivenChecksumBytes = Convert.FromBase64String(machineInfoComponents[1]);

                // checksum must be 4 bytes long
                for (byte i = 0; i < 4; i++)
                {
                    if (originalChecksumBytes[i] != drivenChecksumBytes[i])
                    {
                        return CheckResult.TYPO;
                    }
                }
            }

            return CheckResult.VALID;
        }
    }
}

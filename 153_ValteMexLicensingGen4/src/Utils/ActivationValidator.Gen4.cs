/*
 * Checks a machine-info string of the form key[:data] for key length and for a typo in either
 * part. CheckMachineInfo first requires the base64 key to decode to exactly 48 bytes. If a second
 * part is present, the first four bytes of its decoded value must then equal a CRC-32 of the key
 * text. ActivationCommon reads its fields from offset 4 onward in that same decoded part, so bytes
 * 0–3 are this checksum.
 */
using System;
using System.Text;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal class ActivationValidator
    {
        private const int MACHINE_KEY_LENGTH = 48;
        private const int CHECKSUM_LENGTH = 4;

        public static string MACHINE_INFO_SEPARATOR = ":";

        /// <summary>
        /// The hash is taken over the ASCII of the base64 key text, not over its decoded bytes.
        /// Empty input throws rather than producing a checksum of nothing.
        /// </summary>
        public static byte[] ComputeMachineInfoChecksum(string machineInfo)
        {
            if (string.IsNullOrEmpty(machineInfo))
            {
                throw new ArgumentNullException("machineInfo");
            }

            var crc32 = new Crc32();
            var machineInfoBytes = Encoding.ASCII.GetBytes(machineInfo);
            return crc32.ComputeHash(machineInfoBytes);
        }

        public enum CheckResult
        {
            VALID,
            INVALID,
            TYPO,
            MACHINEKEYLENGTH
        }

        public static CheckResult CheckMachineInfo(string machineInfo)
        {
            if (string.IsNullOrEmpty(machineInfo))
            {
                return CheckResult.INVALID;
            }

            var parts = machineInfo.Split(MACHINE_INFO_SEPARATOR.ToCharArray());

            try
            {
                // A base64 decode failure and a wrong decoded length both give MACHINEKEYLENGTH.
                if (Convert.FromBase64String(parts[0]).Length != MACHINE_KEY_LENGTH)
                {
                    return CheckResult.MACHINEKEYLENGTH;
                }
            }
            catch
            {
                return CheckResult.MACHINEKEYLENGTH;
            }

            if (parts.Length > 1)
            {
                byte[] checksum = ComputeMachineInfoChecksum(parts[0]);
                byte[] cutMachineInfoChecksum = Convert.FromBase64String(parts[1]);
                // Only the first four checksum bytes are compared, and any mismatch is reported as
                // TYPO. A string with no second part skips this check and is VALID.
                for (byte i = 0; i < CHECKSUM_LENGTH; i++)
                    if (checksum[i] != cutMachineInfoChecksum[i])
                    {
                        return CheckResult.TYPO;
                    }
            }
            
            return CheckResult.VALID;
        }
    }
}

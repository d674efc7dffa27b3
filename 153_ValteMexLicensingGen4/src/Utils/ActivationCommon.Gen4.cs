/*
 * Reads fields out of the second, colon-separated, base64 part of a machine-info string, and
 * builds byte encodings in the same layout. Each parser follows the same steps: split on
 * ActivationValidator.MACHINE_INFO_SEPARATOR, decode part [1], check the decoded length, then read
 * fixed offsets in BitConverter's byte order. Any exception is logged and the parser's default
 * value is returned instead. A 6-byte payload carries only a date, while an 18-byte payload also
 * carries a template id and a four-part version. GetOADateBytes and GetVersionBytes produce the
 * same two-byte and eight-byte fields that the parsers read.
 */
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Logging;
using System;

namespace ValteMex.Licensing.Gen4.Utils
{
    internal class ActivationCommon
    {
        /// <summary>
        /// These are decoded payload sizes. A 6-byte payload holds the date at offsets 4–5. An
        /// 18-byte payload adds a 4-byte template id at 6–9 and four 2-byte version parts at 10–17,
        /// which ends exactly at byte 18.
        /// </summary>
        internal const int GEN2_MACHINE_LENGTH = 6;
        internal const int GEN3_MACHINE_LENGTH = 18;
        internal const int RTM_DATE_INDEX_START = 4;
        internal const int TEMPLATE_ID_INDEX_START = 6;
        internal const int VERSION_INDEX_START = 10;
        private static readonly Log _log = new Log();

        internal static byte[] GetOADateBytes(DateTime dateTime)
        {
            // ToOADate gives days since 30 Dec 1899 plus a time fraction. The cast drops the
            // fraction, and the date becomes two bytes. Example: day 40000 is 0x9C40, stored as
            // 0x40 0x9C on a little-endian machine.
            return BitConverter.GetBytes((ushort)dateTime.ToOADate());
        }

        internal static DateTime GetRtmDate(string machineInfo)
        {
            // MinValue is returned when the string is empty, has no second part, decodes to
            // another length, or throws.
            DateTime rtmDate = DateTime.MinValue;
            try
            {
                if (!string.IsNullOrEmpty(machineInfo))
                {
                    string[] parts = machineInfo.Split(ActivationValidator.MACHINE_INFO_SEPARATOR.ToCharArray());
                    if (parts.Length > 1)
                    {
                        byte[] machineInfoBytes = Convert.FromBase64String(parts[1]);
                        if (machineInfoBytes.Length == GEN2_MACHINE_LENGTH || machineInfoBytes.Length == GEN3_MACHINE_LENGTH)
                        {
                            ushort rtmDateInt = BitConverter.ToUInt16(machineInfoBytes, RTM_DATE_INDEX_START);
                            // A zero day count means no date was stored, so the current time
                            // passed through AllowTests is used instead. Any other count is turned
                            // back into a date at midnight.
                            rtmDate = (rtmDateInt == 0) ? DateTime.Now.AllowTests() : DateTime.FromOADate(rtmDateInt);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Unable to parse RTM date from machine info", e);
            }

            return rtmDate;
        }

        internal static int GetLicenseTemplateId(string machineInfo)
        {
            // -1 means no template id. Only 18-byte payloads carry one, so a valid 6-byte payload
            // also returns -1.
            int licenseTemplateId = -1;
            try
            {
                if (!string.IsNullOrEmpty(machineInfo))
                {
                    string[] parts = machineInfo.Split(ActivationValidator.MACHINE_INFO_SEPARATOR.ToCharArray());
                    if (parts.Length > 1)
                    {
                        byte[] machineInfoBytes = Convert.FromBase64String(parts[1]);
                        if (machineInfoBytes.Length == GEN3_MACHINE_LENGTH)
                        {
                            // Bytes 6–9 are read as a signed 32-bit value.
                            licenseTemplateId =  BitConverter.ToInt32(machineInfoBytes, TEMPLATE_ID_INDEX_START);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Unable to parse license template id from machine info", e);
            }

            return licenseTemplateId;
        }
        
        internal static Version GetProductVersion(string machineInfo)
        {
            var version = new Version(0, 0, 0, 0);
            try
            {
                if (!string.IsNullOrEmpty(machineInfo))
                {
                    string[] parts = machineInfo.Split(ActivationValidator.MACHINE_INFO_SEPARATOR.ToCharArray());
                    if (parts.Length > 1)
                    {
                        byte[] machineInfoBytes = Convert.FromBase64String(parts[1]);
                        if (machineInfoBytes.Length == GEN3_MACHINE_LENGTH)
                        {
                            // Parts are stored least significant first: revision at 10, build at
                            // 12, minor at 14 and major at 16. Each is an unsigned 16-bit value,
                            // so every part read here is between 0 and 65535.
                            int revision = BitConverter.ToUInt16(machineInfoBytes, VERSION_INDEX_START);
                            int build = BitConverter.ToUInt16(machineInfoBytes, VERSION_INDEX_START + 2);
                            int minor = BitConverter.ToUInt16(machineInfoBytes, VERSION_INDEX_START + 4);
                            int major = BitConverter.ToUInt16(machineInfoBytes, VERSION_INDEX_START + 6);
                            version = new Version(major, minor, build, revision);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Warn("Unable to parse product version from machine info", e);
            }

            return version;
        }

        public static byte[] GetVersionBytes(Version version)
        {
            var versionBytes = new byte[8];
            Array.Copy(BitConverter.GetBytes(version.Revision), 0, versionBytes, 0, 2);
            Array.Copy(BitConverter.GetBytes(version.Build), 0, versionBytes, 2, 2);
            Array.Copy(BitConverter.GetBytes(version.Minor), 0, versionBytes, 4, 2);
            Array.Copy(BitConverter.GetBytes(version.Major), 0, versionBytes, 6, 2);
            return versionBytes;
        }
    }
}

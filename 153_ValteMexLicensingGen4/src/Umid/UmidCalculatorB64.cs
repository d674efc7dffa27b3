/*
 * Converts UMID elements to and from the bracketed Base64 form. TryParse validates the text,
 * Base64-decodes the part before any ':' into a 48-byte layout, and gets the date, product version
 * and template from the whole string through ActivationCommon. AsUmidString writes that layout
 * with the version byte at both ends. It then appends a Base64 metadata block that starts with a
 * CRC32 of the first part.
 */
using System;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Umid
{
    /// <summary>
    /// Implementation of Gen2 calculator <see cref="IUmidCalculator"/>.
    /// </summary>
    class UmidCalculatorB64 : IUmidCalculator
    {
        /// <summary>
        /// Layout of the decoded core: version at 0, 21 random bytes at 1–21, 4 serial bytes at
        /// 22–25, 21 random bytes at 26–46 and a second version copy at 47. That is 48 bytes in
        /// all, which AsUmidString sizes as FullUmidLength plus 4.
        /// </summary>
        const int PositionVersionByte1 = 0;
        const int PositionRandomBytes1 = 1;
        const int LengthRandomBytes1 = 21;
        const int PositionHardwareSerial = 22;
        const int LengthHardwareSerial = 4;
        const int PositionRandomBytes2 = 26;
        const int LengthRandomBytes2 = 21;
        const int PositionVersionByte2 = 47;

        const int FullUmidLength = 44;

        public bool TryParse(string machineId, out IUmidElements elements)
        {
            var normalized = UmidToolkit.TrimAndRemoveBrackets(machineId);
            if (ActivationValidator.CheckMachineInfo(normalized) != ActivationValidator.CheckResult.VALID)
            {
                elements = null;
                return false;
            }

            elements = new UmidElements();

            try
            {
                elements.RandomBytes = new byte[LengthRandomBytes1 + LengthRandomBytes2];
                elements.HardwareSerial = new byte[LengthHardwareSerial];

                string umidCore;
                // Only a ':' after position 0 splits off the metadata; a leading ':' or no ':' at
                // all leaves the whole string for Base64 decoding.
                var indexOf = normalized.IndexOf(':');

                //Some Machine IDs contain : as a separator of the product data
                if (indexOf > 0)
                {
                    umidCore = normalized.Substring(0, indexOf);
                }
                else
                {
                    umidCore = normalized;
                }

                // Invalid Base64, or a decoded array shorter than 47 bytes, throws here or in the
                // copies below, and the catch turns that into false with null elements.
                byte[] umidBytes = Convert.FromBase64String(umidCore);
                elements.Version = umidBytes[PositionVersionByte1];
                Array.Copy(umidBytes, PositionRandomBytes1, elements.RandomBytes, 0, LengthRandomBytes1);
                Array.Copy(umidBytes, PositionHardwareSerial, elements.HardwareSerial, 0, LengthHardwareSerial);
                Array.Copy(umidBytes, PositionRandomBytes2, elements.RandomBytes, LengthRandomBytes1, LengthRandomBytes2);

                // These three values are read from the full normalized string, including any part
                // after ':', not from the decoded bytes.
                elements.RtmDate = ActivationCommon.GetRtmDate(normalized);
                elements.ProductVersion = ActivationCommon.GetProductVersion(normalized);
                elements.TemplateId = ActivationCommon.GetLicenseTemplateId(normalized);
            }
            catch
            {
                //ignored
                elements = null;
                return false;
            }

            return true;
        }

        public string AsUmidString(IUmidElements elements)
        {
            byte[] umidBytes = new byte[FullUmidLength + 4];
            umidBytes[PositionVersionByte1] = elements.Version;
            Array.Copy(elements.RandomBytes, 0, umidBytes,
                PositionRandomBytes1,
                LengthRandomBytes1);
            Array.Copy(elements.HardwareSerial, 0, umidBytes,
                PositionHardwareSerial,
                LengthHardwareSerial);
            Array.Copy(elements.RandomBytes, LengthRandomBytes1, umidBytes,
                PositionRandomBytes2,
                LengthRandomBytes2);
            umidBytes[PositionVersionByte2] = elements.Version;
            // 48 bytes encode to exactly 64 Base64 characters with no padding, and the CRC32 is
            // taken over those ASCII characters.
            string b64umid = Convert.ToBase64String(umidBytes);
            byte[] metadata = new byte[18];
            var crc32 = new Crc32().ComputeHash(System.Text.Encoding.ASCII.GetBytes(b64umid));

            Array.Copy(crc32, 0, metadata, 0, 4);
            // The OLE date is cut to a whole day number and stored as 16-bit little-endian, so
            // 43831 (0xAB37) is stored as 37 AB.
            metadata[4] = (byte)((ushort)elements.RtmDate.ToOADate() & 0xFF);
            metadata[5] = (byte)((ushort)elements.RtmDate.ToOADate() >> 8);
            metadata[6] = (byte)(elements.TemplateId & 0x00FF);
            metadata[7] = (byte)((elements.TemplateId >> 8) & 0x00FF);
            metadata[8] = (byte)((elements.TemplateId >> 16) & 0x00FF);
            metadata[9] = (byte)((elements.TemplateId >> 24) & 0x00FF);
            // Version parts are stored in the order Revision, Build, Minor, Major, each 16-bit
            // little-endian; an undefined part (-1) wraps to 0xFFFF.
            metadata[10] = (byte)((ushort)elements.ProductVersion.Revision & 0x00FF);
            metadata[11] = (byte)((ushort)elements.ProductVersion.Revision >> 8);
            metadata[12] = (byte)((ushort)elements.ProductVersion.Build & 0x00FF);
            metadata[13] = (byte)((ushort)elements.ProductVersion.Build >> 8);
            metadata[14] = (byte)((ushort)elements.ProductVersion.Minor & 0x00FF);
            metadata[15] = (byte)((ushort)elements.ProductVersion.Minor >> 8);
            metadata[16] = (byte)((ushort)elements.ProductVersion.Major & 0x00FF);
            metadata[17] = (byte)((ushort)elements.ProductVersion.Major >> 8);

            // The 18 metadata bytes encode to 24 characters, so the result is 90 characters long:
            // bracket, 64 characters, colon, 24 characters, bracket.
            string result = '[' +
                            b64umid + ':' +
                            Convert.ToBase64String(metadata)
                            + ']';

            return result;
        }

        /// <summary>
        /// Converts the UMID element from the Grouped format.
        /// </summary>
        /// <param name="x">The element to be converted.</param>
        /// <returns>Returns the <see cref="IUmidElements"/> for ASCII B64 format.</returns>
        /// <remarks>Random bytes are copied into a new array.</remarks>
        public static IUmidElements ConvertFromGrouped(IUmidElements x)
        {
            // Random bytes beyond the source's length stay zero, so a grouped source with 16 bytes
            // leaves indexes 16–43 at zero. A source longer than 44 bytes makes Array.Copy throw,
            // and the hardware serial array is shared, not copied.
            byte[] b64RandomBytes = new byte[FullUmidLength];
            Array.Copy(x.RandomBytes, b64RandomBytes, x.RandomBytes.Length);
            return new UmidElements
            {
                HardwareSerial = x.HardwareSerial,
                ProductVersion = x.ProductVersion,
                RandomBytes = b64RandomBytes,
                RtmDate = x.RtmDate,
                TemplateId = x.TemplateId,
                Version = x.Version,
            };
        }
    }

}

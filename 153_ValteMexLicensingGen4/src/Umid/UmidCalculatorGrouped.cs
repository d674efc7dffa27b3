/*
 * Converts UMID elements to and from the grouped text form encoded by UmidBitSlicer. Parse decodes
 * the text into 34 bytes: the version, five plain random bytes, then four four-byte groups that
 * each hide one hardware-serial byte among random bytes through UmidBitTwister. Template, date and
 * product version follow as little-endian 16-bit fields. AsUmidString builds the same 34 bytes and
 * encodes them inside brackets. TryParse and UmidToolkit judge success by Parse's error indexes,
 * not by its return value.
 */
using System;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Umid
{
    class UmidCalculatorGrouped : IUmidCalculator
    {
        /// <summary>
        /// The expected amount of <see cref="IUmidElements.RandomBytes"/>.
        /// </summary>
        const int ShortenedUmidRandomBytesLength = 16;

        /// <summary>
        /// One serial byte is carried in each of the four twisted groups.
        /// </summary>
        const int HardwareSerialLength = 4;

        public bool TryParse(string umid, out IUmidElements elements)
        {
            int? dummy1, dummy2;

            // Parse returns an element object even on failure, so success is judged only by the
            // group index being null.
            elements = Parse(umid, out dummy1, out dummy2);

            if (dummy1 == null)
                return true;

            elements = null;
            return false;
        }

        public IUmidElements Parse(string umid, out int? errorGroupIndex, out int? errorPositionIndex)
        {
            // Both indexes start at 0, so a decoder exception thrown before they are written still
            // leaves a non-null error index for callers.
            errorGroupIndex = 0;
            errorPositionIndex = 0;
            var e = new UmidElements();

            string umidClassicString = UmidToolkit.TrimAndRemoveBrackets(umid);

            e.RandomBytes = new byte[ShortenedUmidRandomBytesLength];
            e.HardwareSerial = new byte[HardwareSerialLength];

            byte[] byteArray;
            try
            {
                byteArray = UmidBitSlicer.DecodeString(umidClassicString, out errorGroupIndex, out errorPositionIndex);
            }
            catch
            {
                // On failure the arrays are zero-filled, the date, template and version are
                // defaults, and ProductVersion is null.
                return e;
            }

            // Once decoding reports no error, the array must hold at least 34 bytes; the reads
            // below are outside the try, so a shorter array throws to the caller.
            if (errorGroupIndex != null)
                return e;

            //Byte 1
            // Version
            e.Version = byteArray[0];

            //Byte 2 to 6 of 7
            Array.Copy(byteArray, 1, e.RandomBytes, 0, 5);

            //Byte 1 of 8 (1 of 4)
            byte hardwareSerialBytePart, randomBytePart1, randomBytePart2, randomBytePart3;
            // Random bytes 5–7 come from bytes 6–9, and the outputs arrive as serial, random3,
            // random2, random1, matching the Twist argument order.
            UmidBitTwister.Untwist4Bytes(new byte[] { byteArray[6], byteArray[7], byteArray[8], byteArray[9] },
                out hardwareSerialBytePart, out randomBytePart3, out randomBytePart2, out randomBytePart1);

            e.HardwareSerial[0] = hardwareSerialBytePart;
            e.RandomBytes[5] = randomBytePart1;
            e.RandomBytes[6] = randomBytePart2;
            e.RandomBytes[7] = randomBytePart3;

            //Byte 1 of 9 (2 of 4)
            UmidBitTwister.Untwist4Bytes(new byte[] { byteArray[10], byteArray[11], byteArray[12], byteArray[13] },
                out hardwareSerialBytePart, out randomBytePart3, out randomBytePart2, out randomBytePart1);

            e.HardwareSerial[1] = hardwareSerialBytePart;
            e.RandomBytes[8] = randomBytePart1;
            e.RandomBytes[9] = randomBytePart2;
            e.RandomBytes[10] = randomBytePart3;

            //Byte 1 of 10 (3 of 4)
            UmidBitTwister.Untwist4Bytes(new byte[] { byteArray[14], byteArray[15], byteArray[16], byteArray[17] },
                out hardwareSerialBytePart, out randomBytePart3, out randomBytePart2, out randomBytePart1);

            e.HardwareSerial[2] = hardwareSerialBytePart;
            e.RandomBytes[11] = randomBytePart1;
            e.RandomBytes[12] = randomBytePart2;
            e.RandomBytes[13] = randomBytePart3;

            //Byte 1 of 11 (4 of 4)
            byte versionBytePart;
            // The last group holds only two random bytes, plus a copy of the version byte at index
            // 18.
            UmidBitTwister.Untwist3BytesAppendOne(new byte[] { byteArray[18], byteArray[19], byteArray[20], byteArray[21] },
                out hardwareSerialBytePart, out randomBytePart2, out randomBytePart1, out versionBytePart);

            e.HardwareSerial[3] = hardwareSerialBytePart;
            e.RandomBytes[14] = randomBytePart1;
            e.RandomBytes[15] = randomBytePart2;

            // Only the low 16 bits of the template id are stored, so 0x12345 is written as 45 23
            // and read back as 0x2345.
            e.TemplateId = (Int32)byteArray[22] | (Int32)byteArray[23] << 8;
            // The stored whole day number is turned back into a DateTime at midnight of that day.
            e.RtmDate = DateTime.FromOADate(byteArray[24] | byteArray[25] << 8);
            var first = (UInt16)(byteArray[26] | byteArray[27] << 8);
            var second = (UInt16)(byteArray[28] | byteArray[29] << 8);
            var third = (UInt16)(byteArray[30] | byteArray[31] << 8);
            var fourth = (UInt16)(byteArray[32] | byteArray[33] << 8);
            // The parts are unsigned, so an undefined part written as 0xFFFF comes back as 65535,
            // not -1; Major comes first here, unlike the Base64 metadata.
            e.ProductVersion = new Version(first, second, third, fourth);

            return e;

        }

        public string AsUmidString(IUmidElements elements)
        {
            int tid = elements.TemplateId;
            DateTime rtm = elements.RtmDate;
            Version ver = elements.ProductVersion;
            var serial = elements.HardwareSerial;
            var bytes = elements.RandomBytes;
            var version = elements.Version;

            // This is the same 34-byte layout that Parse reads; RandomBytes needs at least 16
            // entries and HardwareSerial at least 4.
            var umidBytes = new byte[34];

            umidBytes[0] = elements.Version;

            //Byte 2 to 6 of 7
            Array.Copy(elements.RandomBytes, 0, umidBytes, 1, 5);

            //Byte 1 of 8 (1 of 4)
            Array.Copy(
                UmidBitTwister.Twist4Bytes(serial[0], bytes[7], bytes[6], bytes[5]),
                0, umidBytes, 0x6, 4);

            //Byte 1 of 9 (2 of 4)
            Array.Copy(
                UmidBitTwister.Twist4Bytes(serial[1], bytes[10], bytes[9], bytes[8]),
                0, umidBytes, 0xa, 4);

            //Byte 1 of 10 (3 of 4)
            Array.Copy(
                UmidBitTwister.Twist4Bytes(serial[2], bytes[13], bytes[12], bytes[11]),
                0, umidBytes, 0xe, 4);

            //Byte 1 of 11 (4 of 4)
            Array.Copy(
                UmidBitTwister.Twist3BytesAppendOne(serial[3], bytes[15], bytes[14], version),
                0, umidBytes, 0x12, 4);

            umidBytes[22] = (byte)(tid & 0xff);
            umidBytes[23] = (byte)((tid >> 8) & 0xff);
            umidBytes[24] = (byte)((ushort)rtm.ToOADate() & 0xFF);
            umidBytes[25] = (byte)((ushort)rtm.ToOADate() >> 8);
            umidBytes[26] = (byte)((ushort)ver.Major & 0xFF);
            umidBytes[27] = (byte)((ushort)ver.Major >> 8);
            umidBytes[28] = (byte)((ushort)ver.Minor & 0xFF);
            umidBytes[29] = (byte)((ushort)ver.Minor >> 8);
            umidBytes[30] = (byte)((ushort)ver.Build & 0xFF);
            umidBytes[31] = (byte)((ushort)ver.Build >> 8);
            umidBytes[32] = (byte)((ushort)ver.Revision & 0xFF);
            umidBytes[33] = (byte)((ushort)ver.Revision >> 8);

            // The brackets wrap whatever UmidBitSlicer produces, and TrimAndRemoveBrackets strips
            // them again in Parse.
            return '[' +
                   UmidBitSlicer.EncodeByteArray(umidBytes) +
                   ']';
        }

        /// <summary>
        /// Converts the UMID element from the ASCII Base 64 format.
        /// </summary>
        /// <param name="x">The element to be converted.</param>
        /// <returns>Returns the <see cref="IUmidElements"/> for grouped format.</returns>
        /// <remarks>A reference to the instance might be returned from the method, i.e. modifying
        /// the returned instance could modify the original instancce as well.</remarks>
        public static IUmidElements ConvertFromB64(IUmidElements x)
        {
            // The source array is reused and cleared in place from index 16 on: a Base64-parsed
            // source with 42 random bytes keeps bytes 0–15, and bytes 16–41 become zero in both
            // objects.
            byte[] gRandomBytes = x.RandomBytes;
            int gRandomBytesLength = x.RandomBytes.Length;
            if (gRandomBytesLength > ShortenedUmidRandomBytesLength)
                Array.Clear(gRandomBytes, ShortenedUmidRandomBytesLength,
                    gRandomBytesLength - ShortenedUmidRandomBytesLength);

            return new UmidElements
            {
                HardwareSerial = x.HardwareSerial,
                ProductVersion = x.ProductVersion,
                RandomBytes = gRandomBytes,
                RtmDate = x.RtmDate,
                TemplateId = x.TemplateId,
                Version = x.Version,
            };
        }
    }
}

/*
 * Computes a 4-bit CRC over bytes with the generator x^4 + x + 1. The static constructor fills a
 * 16-entry table holding the remainder for each nibble. ComputeChecksum then feeds each byte
 * through that table, high nibble first.
 */
using System;

namespace ValteMex.Licensing.Framework.Utils
{

    internal static class Crc4
    {
        // crc4 generator is x^4 + x + 1 = 0x10 + 0x03 = 1,0011b (5 bits)
        private const Byte poly = 0x03;

        private static Byte[] table;

        static Crc4()
        {
            table = new Byte[16];
            for (int i = 0; i < 16; i++) {
                int crc = i;
                for (int j = 0; j < 4; j++) {
                    if ((crc & 8) != 0)
                        crc = (crc << 1) ^ poly;
                    else
                        crc <<= 1;
                }
                // The mask drops the x^4 term that poly omits; for i = 1 the bit shifts up to 8,
                // then (16 ^ 3) & 15 gives 3.
                table[i] = (Byte)(crc & 15);
            }
        }

        /// <summary>
        /// Computes CRC-4 checksum.
        /// </summary>
        /// <param name="bytes">Byte array.</param>
        /// <returns>CRC-4 checksum.</returns>
        public static Byte ComputeChecksum(params Byte[] bytes)
        {
            Byte checksum = 0;
            // Null or empty input returns 0.
            if (bytes != null && bytes.Length > 0)
            {
                foreach (Byte b in bytes)
                {
                    Int32 lowNibble = (Int32)(b & 0x0F);
                    Int32 highNibble = (Int32)((b & 0xF0) >> 4);
                    // The running value stays within 0..15, so every table index is valid; byte
                    // 0x01 gives table[0] = 0, then table[1] = 3.
                    checksum = table[checksum ^ highNibble];
                    checksum = table[checksum ^ lowNibble];
                }
            }
            return checksum;
        }
    }

}

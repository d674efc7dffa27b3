/*
 * Computes a 4-bit checksum of a byte sequence by passing each byte through a 16-entry lookup
 * table as two nibbles. The static constructor fills the table once, before any checksum is taken.
 */
namespace ValteMex.Licensing.Gen4.Utils
{
    internal static class Crc4
    {
        // CRC-4-ITU : x^4 + x + 1, normal representation : 3
        const byte poly = 0x03;

        static readonly byte[] table = new byte[16];

        static Crc4()
        {
            // Each entry is its nibble shifted left four bits and reduced by the polynomial. On
            // each step the top nibble bit decides whether to XOR after the shift. Example: entry
            // 8 becomes 19, 38, 76, then 155, and masking to the low four bits gives 11.
            for (int divident = 0; divident < 16; ++divident)
            {
                int lshift4 = divident;

                for (int bit = 0; bit < 4; ++bit)
                {
                    if ((lshift4 & 0x08) != 0x00)
                    {
                        lshift4 <<= 1;
                        lshift4 ^= poly;
                    }
                    else
                    {
                        lshift4 <<= 1;
                    }
                }

                table[divident] = (byte)(lshift4 & 0x0F);
            }
        }

        public static byte ComputeChecksum(params byte[] bytes)
        {
            byte crc = 0;
            if (bytes != null && bytes.Length > 0)
            {
                foreach (byte b in bytes)
                {
                    // The high nibble goes in first, then the low one. The crc always stays in
                    // 0–15, so it is always a valid table index. Null or empty input returns 0.
                    var b1 = (byte)(b & 0x0f);
                    var b2 = (byte)((b & 0xf0) >> 4);

                    crc = table[(crc ^ b2)];
                    crc = table[(crc ^ b1)];
                }
            }
            return crc;
        }
    }
}

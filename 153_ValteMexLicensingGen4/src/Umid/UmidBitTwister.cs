/*
 * Packs a hardware-serial byte with three other bytes, or with two others plus a version byte,
 * into four bytes by nibbles, and unpacks them exactly. The serial's low nibble goes low in the
 * first packed byte and its high nibble goes high in the last byte. The other bytes' nibbles chain
 * through the bytes between. Each Untwist method inverts its Twist partner and returns its values
 * in the order of the Twist arguments.
 */
namespace ValteMex.Licensing.Gen4.Umid
{
    /// <summary>
    /// Interleaves hardware serial nibbles with random bytes and splits them again.
    /// </summary>
    static class UmidBitTwister
    {
        /// <summary>
        /// Example: serial 0xAB, random3 0x12, random2 0x34 and random1 0x56 give 6B 45 23 A1, and
        /// Untwist4Bytes on those bytes returns 0xAB, 0x12, 0x34 and 0x56.
        /// </summary>
        public static byte[] Twist4Bytes(byte hardwareSerial, byte random3, byte random2, byte random1)
        {
            return new byte[]
            {
                (byte)((random1 << 4) | (hardwareSerial & 0x0F)),
                (byte)((random2 << 4) | ((random1 & 0xF0) >> 4)),
                (byte)((random3 << 4) | ((random2 & 0xF0) >> 4)),
                (byte)((hardwareSerial & 0xF0) | ((random3 & 0xF0) >> 4))
            };
        }

        public static void Untwist4Bytes(byte[] bytes, out byte hs, out byte b3, out byte b2, out byte b1)
        {
            hs = (byte)((bytes[3] & 0xF0) | (bytes[0] & 0x0F));
            b3 = (byte)((bytes[3] << 4) | (bytes[2] >> 4));
            b2 = (byte)((bytes[2] << 4) | (bytes[1] >> 4));
            b1 = (byte)((bytes[1] << 4) | (bytes[0] >> 4));
        }

        public static byte[] Twist3BytesAppendOne(byte hardwareSerial, byte random2, byte random1, byte version)
        {
            return new byte[]
            {
                version,
                (byte)((hardwareSerial & 0x0F) | (random1 << 4)),
                (byte)((random2 << 4) | (random1 >> 4)),
                (byte)((hardwareSerial & 0xF0) | (random2 >> 4))
            };
        }

        public static void Untwist3BytesAppendOne(byte[] bytes, out byte hs, out byte b2, out byte b1, out byte v2)
        {
            v2 = bytes[0];
            hs = (byte)((bytes[3] & 0xF0) | (bytes[1] & 0x0F));
            b2 = (byte)((bytes[3] << 4) | (bytes[2] >> 4));
            b1 = (byte)((bytes[2] << 4) | (bytes[1] >> 4));
        }
    }
}

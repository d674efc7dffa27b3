// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Framework.OfflineActivation
{
    /// <summary>
    /// Serves to twist and untwist bits of legacy UMID part for activation key. These methods are key for retrieving 4 random bytes from nondescript UMID part, 
    /// which takes part of a machine fingerprint. Random bytes when combined with 1 checksum byte result in 5 bytes of "serial number", which is used for offline activation.
    /// </summary>
    static class UmidBitTwister
    {
        /// <summary>
        /// Each byte is split into nibbles and spread over the output; the low nibble of the
        /// hardware serial goes into byte 0 and its high nibble into byte 3.
        /// </summary>
        public static byte[] Twist4Bytes(byte hardwareSerial, byte random3, byte random2, byte random1)
        {
            return new[]
            {
                (byte) (random1 << 4 | (hardwareSerial & 0x0F)), 
                (byte) (random2 << 4 | (random1       & 0xF0) >> 4), 
                (byte) (random3 << 4 | (random2       & 0xF0) >> 4), 
                (byte) (hardwareSerial & 0xF0 | (random3   & 0xF0) >> 4)
            };
        }

        /// <summary>
        /// This is the exact inverse of Twist4Bytes; for example, Twist4Bytes(0xAB, 0x12, 0x34,
        /// 0x56) gives {0x6B, 0x45, 0x23, 0xA1}, which untwists back to 0xAB, 0x12, 0x34, 0x56.
        /// </summary>
        public static void Untwist4Bytes(byte[] bytes, out byte hs, out byte b3, out byte b2, out byte b1)
        {
            hs = (byte) ((bytes[3] & 0xF0) | (bytes[0] & 0x0F));
            b3 = (byte) ((bytes[3] << 4) | ((bytes[2] & 0xF0) >> 4));
            b2 = (byte) ((bytes[2] << 4) | ((bytes[1] & 0xF0) >> 4));
            b1 = (byte) ((bytes[1] << 4) | ((bytes[0] & 0xF0) >> 4));
        }
        
        /// <summary>
        /// The version byte is stored unchanged at index 0, and the remaining three bytes hold the
        /// serial and two random bytes split into nibbles.
        /// </summary>
        public static byte[] Twist3BytesAppendOne(byte hardwareSerial, byte random2, byte random1, byte version)
        {
            return new[]
             {
                 version,
                 (byte) ((hardwareSerial & 0x0F) | (random1 << 4)), 
                 (byte) ((random2 << 4) | (random1 >> 4)), 
                 (byte) ((hardwareSerial & 0xF0) | (random2 >> 4))
            };
        }

        /// <summary>
        /// This is the inverse of Twist3BytesAppendOne and needs at least four bytes.
        /// </summary>
        public static void Untwist3BytesAppendOne(byte[] bytes, out byte hs, out byte b2, out byte b1, out byte v2)
        {
            v2 = bytes[0];
            hs = (byte) ((bytes[3] & 0xF0) | (bytes[1] & 0x0F));
            b2 = (byte) ((bytes[3] << 4) | ((bytes[2] & 0xF0) >> 4));
            b1 = (byte) ((bytes[2] << 4) | ((bytes[1] & 0xF0) >> 4));
        }
    }
}

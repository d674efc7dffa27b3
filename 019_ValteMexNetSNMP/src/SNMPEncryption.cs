/*
 * Provides the symmetric ciphers, hashes, HMACs, password-derived keys and random bytes used for
 * SNMP security, each as a static method that writes its result to an out ByteBuffer and returns a
 * success flag. The cipher methods pad the input in place with zero bytes to a whole block, trim
 * oversized key and IV buffers by lowering their DataSize, and stream the data through a
 * CryptoStream in 1024-byte chunks. The cipher and hash methods throw on null or too-short
 * arguments before any work starts, while failures during the work are logged through SNMPLog and
 * reported as false. Hash algorithm choice goes through two switch helpers that return null for
 * unsupported SNMPAuth values.
 */
using ValteMex.Common.Utility;
using System;
using System.IO;
using System.Security.Cryptography;

namespace ValteMex.Net.SNMP
{
    internal class SNMPEncryption
    {
        // The length in bytes of a AES private key
        public static int AES256_KEYLEN = 32;
        public static int AES192_KEYLEN = 24;
        public static int AES128_KEYLEN = 16;

        // The length in bytes of a AES block
        public static int AES_BLOCKLEN = 16;
        public static int DES_KEYLEN = 8;

        // use IV if available
        public static bool AES(out ByteBuffer bufOut, ByteBuffer bufIn, ByteBuffer bufIV, ByteBuffer bufKey, bool encrypt, SNMPPriv privType)
        {
            // Maps the priv type to a key length in bytes: AES gives 16, AES192 gives 24 and
            // AES256 gives 32. Any other value is logged and returns false with bufOut null,
            // without touching the buffers.
            int keyLen = 0;
            if (SNMPPriv.AES == privType)
                keyLen = AES128_KEYLEN;
            else if (SNMPPriv.AES192 == privType)
                keyLen = AES192_KEYLEN;
            else if (SNMPPriv.AES256 == privType)
                keyLen = AES256_KEYLEN;
            else
            {
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", string.Format("Unknown AES priv type: {0}", privType));
                bufOut = null;
                return false;
            }

            return AES(out bufOut, bufIn, bufIV, bufKey, encrypt, keyLen);

        }

        // use IV if available
        public static bool AES(out ByteBuffer bufOut, ByteBuffer bufIn, ByteBuffer bufIV, ByteBuffer bufKey, bool encrypt, int keyLen)
        {
            // Set first so that a false result always leaves bufOut null.
            bufOut = null;
            bool IsSuccessful = true;
            int PacketSize;
            MemoryStream MemStreamIn;
            MemoryStream MemStreamOut;

            if (bufIn == null)
                throw new ArgumentNullException(nameof(bufIn));
            if (bufIV == null)
                throw new ArgumentNullException(nameof(bufIV));
            if (bufKey == null)
                throw new ArgumentNullException(nameof(bufKey));
            // The key must hold at least keyLen bytes and the IV at least one 16-byte block;
            // anything shorter throws before any buffer is changed.
            if (bufKey.DataSize < keyLen)
                throw new ArgumentException("bufKey.DataSize < keyLen");
            if (bufIV.DataSize < AES_BLOCKLEN)
                throw new ArgumentException("bufIV.DataSize < AES_BLOCKLEN");

            // Longer key and IV buffers are shortened by setting DataSize on the caller's own
            // objects, so only their leading keyLen and 16 bytes are used.
            if (bufKey.DataSize > keyLen)
                bufKey.DataSize = keyLen;

            if (bufIV.DataSize > AES_BLOCKLEN)
                bufIV.DataSize = AES_BLOCKLEN;

            // Saved before padding so the output can be cut back to the original length. Example:
            // a 20-byte input is padded in place to 32 bytes and encrypted, then bufOut.DataSize
            // is set to 20.
            PacketSize = bufIn.DataSize;

            // The padding is appended to bufIn itself, so the caller's buffer grows to the next
            // multiple of 16.
            while (bufIn.DataSize % AES_BLOCKLEN != 0)
                bufIn.AppendToBuffer(0);

            SymmetricAlgorithm Alg;
#pragma warning disable CA5358,CA5380,CA5360,CA5358,CA5379 // Renable when the time comes to remove usage of encrypted format. This is only used for legacy encryption support, 
            Alg = SelectAesProvider();
#pragma warning restore CA5358,CA5380,CA5360,CA5358,CA5379
            // CFB with 128-bit feedback makes each output byte depend only on the input up to that
            // byte. Dropping the ciphertext of the zero padding therefore still leaves the first
            // PacketSize bytes decryptable.
            Alg.KeySize = keyLen * 8;
            Alg.BlockSize = 128;
            Alg.FeedbackSize = 128;

            Alg.Key = bufKey.NewByteArray();
            Alg.IV = bufIV.NewByteArray();
            Alg.Mode = System.Security.Cryptography.CipherMode.CFB;
            Alg.Padding = PaddingMode.Zeros;

            MemStreamIn = new MemoryStream(bufIn.NewByteArray());
            MemStreamOut = new MemoryStream();

            System.Security.Cryptography.CryptoStream CStream = null;

            try
            {
                // Both directions read through a CryptoStream wrapping the input, so encrypt only
                // selects which transform is created.
                if (encrypt)
                    CStream = new CryptoStream(MemStreamIn, Alg.CreateEncryptor(), CryptoStreamMode.Read);
                else
                    CStream = new CryptoStream(MemStreamIn, Alg.CreateDecryptor(), CryptoStreamMode.Read);

                int Ready = 0;
                int ChunkSize = 1024;
                int ReadSize = 0;
                byte[] Chunk = new byte[ChunkSize];

                // Read returns 0 only once the transform has emitted its final block, so this loop
                // drains the whole padded input.
                while ((Ready = CStream.Read(Chunk, 0, ChunkSize)) != 0)
                {
                    MemStreamOut.Write(Chunk, 0, Ready);
                    ReadSize += Ready;
                }
            }
            catch (Exception e)
            {
                // Any cryptographic failure is logged and turned into a false result, and bufOut
                // stays null.
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", "AES Error: " + e.Message);
                IsSuccessful = false;
            }
            finally
            {
                // Runs on both paths, so the input-side streams are closed even after a logged
                // failure.
                if (CStream != null)
                    CStream.Close();
                if (MemStreamIn != null)
                    MemStreamIn.Close();
            }

            if ((MemStreamOut != null) && IsSuccessful)
            {
                bufOut = new ByteBuffer(MemStreamOut.ToArray());
                MemStreamOut.Close();
                // fix the size of the packet to ensure we don't send too much data
                bufOut.DataSize = PacketSize;
            }

            if (Alg != null)
            {
                // Clear releases the algorithm's resources once the output has been copied out.
                Alg.Clear();
                Alg = null;
            }

            return IsSuccessful;
        }

        private static SymmetricAlgorithm SelectAesProvider()
        {
            // FIPSHelper decides the provider: BCryptAesCfb when its restriction flag is on,
            // RijndaelManaged otherwise. AES sets the same key, block and feedback sizes on either
            // one.
            if (FIPSHelper.FIPSRestrictionEnabled)
            {
                return new BCryptAesCfb();
            }
#pragma warning disable CA5358,CA5380,CA5360,CA5358,CA5379 // Renable when the time comes to remove usage of encrypted format. This is only used for legacy encryption support, 
            return new RijndaelManaged();
#pragma warning restore CA5358,CA5380,CA5360,CA5358,CA5379
        }

        /// <summary>
        /// Same flow as AES but with a fixed 8-byte key and IV and CBC mode, and the output is not
        /// trimmed. For example, a 13-byte input is padded in place to 16 bytes and bufOut holds
        /// all 16.
        /// </summary>
        public static bool DES56(out ByteBuffer bufOut, ByteBuffer bufIn, ByteBuffer bufIV, ByteBuffer bufKey, bool encrypt)
        {
            bufOut = null;
            bool IsSuccessful = true;
            MemoryStream MemStreamIn;
            MemoryStream MemStreamOut;

            if (bufIn == null)
                throw new ArgumentNullException(nameof(bufIn));
            if (bufIV == null)
                throw new ArgumentNullException(nameof(bufIV));
            if (bufKey == null)
                throw new ArgumentNullException(nameof(bufKey));
            // A shorter key or IV throws; longer ones are cut to 8 bytes by changing DataSize on
            // the caller's buffers.
            if (bufKey.DataSize < 8)
                throw new ArgumentException("bufKey size < 8 bytes");
            if (bufIV.DataSize < 8)
                throw new ArgumentException("bufIV size < 8 bytes");

            if (bufKey.DataSize > 8)
                bufKey.DataSize = DES_KEYLEN;

            if (bufIV.DataSize > 8)
                bufIV.DataSize = 8;

            // pad that buffer
            while (bufIn.DataSize % 8 != 0)
            {
                bufIn.AppendToBuffer(0);
            }

            SymmetricAlgorithm Alg;
#pragma warning disable CA5350,CA5358,CA5380,CA5360,CA5358,CA5379,CA5357,CA5356,CA5391,CA5354,CA5376,CA5379 // This function is only used for legacy support
            Alg = new DESCryptoServiceProvider();
            Alg.Key = bufKey.NewByteArray();
            Alg.IV = bufIV.NewByteArray();
            Alg.Mode = System.Security.Cryptography.CipherMode.CBC;
            Alg.Padding = PaddingMode.Zeros;

            MemStreamIn = new MemoryStream(bufIn.NewByteArray());
            MemStreamOut = new MemoryStream();

            CryptoStream CStream = null;

            try
            {
                if (encrypt)
                    CStream = new CryptoStream(MemStreamIn, Alg.CreateEncryptor(), CryptoStreamMode.Read);
                else
                    CStream = new CryptoStream(MemStreamIn, Alg.CreateDecryptor(), CryptoStreamMode.Read);

                int Ready = 0;
                int ChunkSize = 1024;
                int ReadSize = 0;
                byte[] Chunk = new byte[ChunkSize];

                while ((Ready = CStream.Read(Chunk, 0, ChunkSize)) != 0)
                {
                    MemStreamOut.Write(Chunk, 0, Ready);
                    ReadSize += Ready;
                }
            }
            catch (Exception e)
            {
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", "DES Error: " + e.Message);
                IsSuccessful = false;
            }
            finally
            {
                if (CStream != null)
                    CStream.Close();
                if (MemStreamIn != null)
                    MemStreamIn.Close();
            }

            if ((MemStreamOut != null) && IsSuccessful)
            {
                bufOut = new ByteBuffer(MemStreamOut.ToArray());
                MemStreamOut.Close();
            }

            if (Alg != null)
            {
                Alg.Clear();
                Alg = null;
            }
#pragma warning restore CA5350,CA5358,CA5380,CA5360,CA5358,CA5379,CA5357,CA5356,CA5391,CA5354,CA5376,CA5379 

            return IsSuccessful;
        }

        /// <summary>
        /// Returns a keyed HMAC for the four supported SNMPAuth values and null for any other.
        /// </summary>
        private static HMAC GetHashBasedAlgorithm(SNMPAuth alg)
        {
            switch (alg)
            {
#pragma warning disable CA5351,CA5350
                case SNMPAuth.MD5:
                    return new HMACMD5();
#pragma warning restore CA5351,CA5350
                case SNMPAuth.SHA1:
#pragma warning disable CA5354
                    return new HMACSHA1();
#pragma warning restore CA5354
                case SNMPAuth.SHA256:
                    return new HMACSHA256();
                case SNMPAuth.SHA512:
                    return new HMACSHA512();
                default:
                    return null;
            }
        }

        /// <summary>
        /// The MAC length follows the algorithm, for example 16 bytes for MD5 and 32 for SHA256,
        /// and is not truncated here. An unsupported alg leaves bufOut null yet still returns true,
        /// so callers must check bufOut as well as the result.
        /// </summary>
        public static bool HMAC(out ByteBuffer bufOut, ByteBuffer bufIn, ByteBuffer bufKey, SNMPAuth alg)
        {
            bufOut = null;

            if (bufIn == null)
                throw new ArgumentNullException(nameof(bufIn));
            if (bufKey == null)
                throw new ArgumentNullException(nameof(bufKey));

            // An empty input or key throws rather than returning false.
            if (bufIn.DataSize == 0)
                throw new ArgumentException("bufIn.DataSize == 0");
            if (bufKey.DataSize == 0)
                throw new ArgumentException("bufKey.DataSize == 0");

            try
            {
                HMAC cAlg = GetHashBasedAlgorithm(alg);

                if (cAlg != null)
                {
                    cAlg.Key = bufKey.NewByteArray();
                    byte[] Code = cAlg.ComputeHash(bufIn.NewByteArray());
                    bufOut = new ByteBuffer(Code);
                    cAlg.Clear();
                }
            }
            catch (Exception e)
            {
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", "SNMPEncryption HMAC Error: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unkeyed counterpart of GetHashBasedAlgorithm, used by Hash and PasswordToKey;
        /// unsupported values give null.
        /// </summary>
        private static HashAlgorithm GetCryptoServiceProvider(SNMPAuth alg)
        {
            switch (alg)
            {
#pragma warning disable CA5351,CA5350
                case SNMPAuth.MD5:
                    return new MD5CryptoServiceProvider();
#pragma warning restore CA5351,CA5350
                case SNMPAuth.SHA1:
#pragma warning disable CA5354
                    return new SHA1CryptoServiceProvider();
#pragma warning restore CA5354
                case SNMPAuth.SHA256:
                    return new SHA256CryptoServiceProvider();
                case SNMPAuth.SHA512:
                    return new SHA512CryptoServiceProvider();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Digest of the DataSize bytes of bufIn. As with HMAC, an unsupported alg returns true
        /// with bufOut null.
        /// </summary>
        public static bool Hash(out ByteBuffer bufOut, ByteBuffer bufIn, SNMPAuth alg)
        {
            bufOut = null;

            if (bufIn == null)
                throw new ArgumentNullException("bufIn == null");

            if (bufIn.DataSize == 0)
                throw new ArgumentException("bufIn == null");

            try
            {
                HashAlgorithm cAlg = GetCryptoServiceProvider(alg);

                if (cAlg != null)
                {
                    byte[] Code = cAlg.ComputeHash(bufIn.NewByteArray());
                    bufOut = new ByteBuffer(Code);
                    cAlg.Clear();
                }
            }
            catch (Exception e)
            {
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", "SNMPEncryption Hash Error: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Derives a key by hashing the password repeated end to end over 16384 blocks of 64 bytes,
        /// 1,048,576 bytes in all. Example: the password bytes a, b, c give a, b, c, a, b, c and so
        /// on, continuing across block boundaries because loop_index is never reset.
        /// </summary>
        public static bool PasswordToKey(out ByteBuffer bufOut, ByteBuffer bufIn, SNMPAuth alg)
        {
            bufOut = null;
            int count = 16384;

            if (bufIn == null)
                throw new ArgumentNullException("bufIn == null");

            if (bufIn.DataSize == 0)
                throw new ArgumentException("bufIn.DataSize == 0");

            int loop_index = 0;
            HashAlgorithm cAlg = GetCryptoServiceProvider(alg);
            try
            {
                if (cAlg != null)
                {
                    byte[] Block = new byte[64];
                    int DataLen = bufIn.DataSize;
                    // Reads the backing array directly, but taking the index modulo DataSize keeps
                    // every index within the valid data.
                    byte[] Data = bufIn.Buffer;

                    // count is decremented before the body runs, so the iteration that brings it
                    // to 0 fills the 16384th block and exits through the break. The first 16383
                    // blocks go through TransformBlock and the last goes through
                    // TransformFinalBlock.
                    while (count-- > 0)
                    {
                        for (int x = 0; x < 64; x++)
                        {
                            System.Buffer.BlockCopy(Data, loop_index % DataLen, Block, x, 1);
                            loop_index++;
                        }
                        if (count == 0)
                        {
                            // don't transform the last block, use only final transform
                            break;
                        }
                        cAlg.TransformBlock(Block, 0, 64, Block, 0);
                    }
                    // Passing the last block to the final transform completes the hash, so
                    // cAlg.Hash holds the digest.
                    cAlg.TransformFinalBlock(Block, 0, 64);
                    bufOut = new ByteBuffer(cAlg.Hash);
                    cAlg.Clear();
                }
            }
            catch (Exception e)
            {
                if (SNMPLog.IsLogEnabled("Error"))
                    SNMPLog.LogMessage("Error", "SNMPEncryption PasswordToKey Error: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills a new array of SizeInBytes bytes from the system cryptographic RNG. A size of zero
        /// yields an empty buffer, and a negative size throws on allocation.
        /// </summary>
        public static bool RNG(out ByteBuffer bufOut, int SizeInBytes)
        {
            bufOut = null;
            RNGCryptoServiceProvider cRng = new RNGCryptoServiceProvider();
            byte[] data = new byte[SizeInBytes];

            if ((cRng != null) && (data != null))
            {
#pragma warning disable CA5394
                cRng.GetBytes(data);
#pragma warning restore CA5394
                bufOut = new ByteBuffer(data);
                return true;
            }

            return false;
        }
    }
}

/*
 * Builds and checks the 48-byte serial number that ties a license to one computer. GetSerialNumber
 * fills it with new random bytes, puts the volume serial number in bytes 22–25 and the license
 * interface revision in bytes 0 and 47. GetShared112bits and GetSerialNumber128bits derive smaller
 * forms from it by keeping or replacing bytes 1–14 and zeroing other random bytes. GetEncryptor
 * turns such a serial number into a decrypting transform, which ValidateNodeLockInfo uses to
 * decrypt 48 bytes of node data and compare their bytes 22–25 with the current volume serial
 * number. Each call reads the volume serial number again, and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ValteMex.Logging;
using ValteMex.Licensing.Framework.Diagnostic;

namespace ValteMex.Licensing.Framework.Store
{
    internal static class NodeLock
    {
        /// <summary>
        /// Positions in the 48-byte serial number: in the 128-bit form, bytes 1–16 stay random and
        /// bytes 17–46 are zero, except the volume serial at 22–25; bytes 1–14 are the part that
        /// can be shared.
        /// </summary>
        internal const int Serial128FirstRandomBytePosition = 1;
        internal const int Serial128LastRandomBytePosition = 16;
        internal const int Serial128FirstZeroBytePosition = 17;
        internal const int Serial128LastZeroBytePosition = 48 - 2;
        internal const int Serial128SharedBytesLength = 14; // bytes
        internal const int Serial128HSFirstByte = 22;
        internal const int Serial128HSLastByte = 22 + 3;

        /// <summary>
        /// Each call draws new random bytes, so only bytes 0, 22–25 and 47 stay the same across
        /// calls on one machine and revision.
        /// </summary>
        public static byte[] GetSerialNumber()
        {
            try
            {
                RNGCryptoServiceProvider r = new RNGCryptoServiceProvider();
                int serial = ComputerEnvironment.VolumeSerialNumber;
                byte[] rnd = new byte[44];
                r.GetBytes(rnd);

                // Layout: rnd[0..21] goes to 0–21, the volume serial in BitConverter byte order
                // goes to 22–25, and rnd[22..43] goes to 26–47; bytes 0 and 47 are then
                // overwritten with the revision.
                byte[] serialNumber = new byte[48];
                // Set the first 22 random numbers
                Array.Copy(rnd, serialNumber, Serial128HSFirstByte);
                // Put the Volume Serial Number
                Array.Copy(BitConverter.GetBytes(serial), 0, serialNumber, Serial128HSFirstByte, 4);
                // Put the last 22 random numbers
                Array.Copy(rnd, Serial128HSFirstByte, serialNumber, Serial128HSLastByte + 1, Serial128HSFirstByte);
                // put the revision number in the first and last byte
                // this is important since the serial number is used as the key and the initialization vector
                // for the symmetric key and making the first and last byte the same throughout all of the
                // interface revisions.  So to support multiple interface revisions the same key is used
                serialNumber[0] = serialNumber[47] = Utility.GetLicenseInterfaceRevision();
                return serialNumber;
            }
            catch (ApplicationException e)
            {
                // Only ApplicationException becomes InvalidLicenseException with NodeLockError;
                // other exceptions from the volume query or the random generator pass through
                // unchanged.
                Logger.Log.Error("Cann't obtain node lock", e);
                throw new InvalidLicenseException("Could not obtain node lock information.", ErrorCode.NodeLockError);
            }
        }

        /// <summary>
        /// Returns true when bytes 17–21 and 26–46 are all zero, the shape GetSerialNumber128bits
        /// produces; the array must hold at least 47 bytes, or indexing throws.
        /// </summary>
        public static bool IsSerialNumber128bits(byte[] serialNumber)
        {
            for (int i = Serial128FirstZeroBytePosition; i <= Serial128LastZeroBytePosition; i++)
            {
                if (i < Serial128HSFirstByte || Serial128HSLastByte < i)
                {
                    if (serialNumber[i] != 0)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes bytes 1–14 (14 × 8 = 112 bits) of a newly generated serial number, so each call
        /// returns different bytes; passing them to GetSerialNumber128bits rebuilds the same prefix
        /// there.
        /// </summary>
        public static byte[] GetShared112bits()
        {
            byte[] sharedBytes = new byte[Serial128SharedBytesLength];
            Array.Copy(GetSerialNumber(), Serial128FirstRandomBytePosition, sharedBytes, 0, sharedBytes.Length);
            return sharedBytes;
        }

        public static byte[] GetSerialNumber128bits(byte[] sharedBytes)
        {
            // Accepts null, an empty array or exactly 14 bytes; any other length throws
            // ArgumentException.
            if (
                sharedBytes != null &&
                sharedBytes.Length != 0 &&
                sharedBytes.Length != Serial128SharedBytesLength)
            {
                throw new ArgumentException(
                    String.Format(
                        "Parameter sharedBytes is not null and it has unexpected length ({0}) bytes.",
                        sharedBytes.Length
                    )
                );
            }

            // Starts from a new serial number and zeroes bytes 17–21 and 26–46, keeping the
            // revision at 0 and 47, the volume serial at 22–25 and random bytes 1–16.
            byte[] ret = GetSerialNumber();
            for (int i = Serial128FirstZeroBytePosition; i <= Serial128LastZeroBytePosition; i++)
            {
                if (i < Serial128HSFirstByte || Serial128HSLastByte < i)
                {
                    ret[i] = 0;
                }
            }
            // With 14 shared bytes, bytes 1–14 are replaced, so two results built from the same
            // shared bytes on one machine differ only in bytes 15 and 16; with null or empty
            // input, all of 1–16 stay random.
            if (sharedBytes != null && sharedBytes.Length == Serial128SharedBytesLength)
            {
                Array.Copy(sharedBytes, 0, ret, Serial128FirstRandomBytePosition, sharedBytes.Length);
            }
            return ret;
        }

        /// <summary>
        /// Returns false when the decrypted volume serial differs or an ApplicationException is
        /// caught; null or wrong-length arguments throw before any decryption.
        /// </summary>
        public static bool ValidateNodeLockInfo(byte[] nodeData, byte[] serialNumber, byte licenseInterfaceRevision)
        {
            if (nodeData == null)
            {
                throw new ArgumentNullException("nodeData");
            }
            if (nodeData.Length != 48)
            {
                throw new ArgumentException("Invalid nodeData length");
            }
            if (serialNumber == null)
            {
                throw new ArgumentNullException("serialNumber");
            }
            if (serialNumber.Length != 48)
            {
                throw new ArgumentException("Invalid serialNumber length");
            }

            bool nodeLockValid = false;

            try
            {
                // Reads the current volume serial first; the decrypted bytes 22–25 must match it.
                int serial = ComputerEnvironment.VolumeSerialNumber;

                // get the symmetric key
                System.Security.Cryptography.ICryptoTransform decryptor = GetEncryptor(serialNumber, licenseInterfaceRevision);
                byte[] data = null;

                // decode it
                MemoryStream readStream = new MemoryStream(nodeData);
                // Decryption uses no padding, so 48 input bytes yield 48 output bytes with both
                // the 16-byte and the 8-byte block cipher; reading byte by byte collects the whole
                // output.
                using (CryptoStream cs = new CryptoStream(readStream, decryptor, CryptoStreamMode.Read))
                {
                    List<byte> buffer = new List<byte>();
                    int b = -1;
                    while ((b = cs.ReadByte()) != -1)
                    {
                        buffer.Add((byte)b);
                    }
                    data = buffer.ToArray();
                }

                if (data == null || data.Length != 48)
                {
                    Logger.Log.Error("Invalid node lock data");
                    throw new InvalidLicenseException("invalid node lock data.", ErrorCode.NodeLockError);
                }

                // Compares the bytes in BitConverter order, the same order GetSerialNumber wrote
                // them in; on a little-endian machine, serial 0x11223344 must decrypt to 44 33 22
                // 11 at bytes 22–25.
                byte[] byteStream = BitConverter.GetBytes(serial);
                byte[] byteStreamByteAligned = new byte[] {
                    data[Serial128HSFirstByte],
                    data[Serial128HSFirstByte + 1],
                    data[Serial128HSFirstByte + 2],
                    data[Serial128HSLastByte] };

                if (byteStream.Length == 4 && byteStreamByteAligned.Length == 4)
                {
                    nodeLockValid = byteStream[0] == byteStreamByteAligned[0] &&
                                    byteStream[1] == byteStreamByteAligned[1] &&
                                    byteStream[2] == byteStreamByteAligned[2] &&
                                    byteStream[3] == byteStreamByteAligned[3];
                }
            }
            catch (ApplicationException e)
            {
                // The exception is only logged, and nodeLockValid stays false.
                Logger.Log.Error("Application exception", e);
            }
            return nodeLockValid;
        }

        /// <summary>
        /// Builds a decrypting transform whose key and IV are taken directly from the serial
        /// number; the revision chooses the cipher.
        /// </summary>
        public static ICryptoTransform GetEncryptor(byte[] serialNumber, byte licenseInterfaceRevision)
        {
            if (serialNumber == null)
            {
                throw new ArgumentNullException("serialNumber");
            }
            if (serialNumber.Length != 48)
            {
                throw new ArgumentException("Invalid serialNumber length");
            }

            ICryptoTransform decryptor;
            // Below revision 2: Rijndael with a 256-bit key from bytes 0–31 and a 128-bit IV from
            // bytes 32–47, so the revision byte 0 starts the key and byte 47 ends the IV.
            if (licenseInterfaceRevision < 2)
            {
                RijndaelManaged rm = new RijndaelManaged();
                rm.KeySize = 256;
                rm.BlockSize = 128;
                rm.Padding = PaddingMode.None;

                byte[] key = new byte[32];
                Array.Copy(serialNumber, key, 32);

                byte[] iv = new byte[Serial128LastRandomBytePosition];
                Array.Copy(serialNumber, 32, iv, 0, Serial128LastRandomBytePosition);

                decryptor = rm.CreateDecryptor(key, iv);
            }
            else
            {
                // Revision 2 and above: TripleDES with a 192-bit key from bytes 0–23 and a 64-bit
                // IV from bytes 24–31; bytes 32–47 are not used.
                TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
                des.KeySize = 192;
                des.BlockSize = 64;
                des.Padding = PaddingMode.None;
                byte[] key = new byte[24];
                Array.Copy(serialNumber, key, 24);

                byte[] iv = new byte[8];
                Array.Copy(serialNumber, 24, iv, 0, 8);

                decryptor = des.CreateDecryptor(key, iv);
            }
            return decryptor;
        }
    }
}

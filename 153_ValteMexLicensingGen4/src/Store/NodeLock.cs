using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>The NodeLock class generates and verifies serial numbers in the form of an encrypted VolumeSerialNumber
    /// (hexadecimal) and a random hex value.
    /// See overall solution architecture document (LicenseKeyGenerationBasedOnVolumeSerialNumber.docx) for detailed description
    /// and diagrams.
    /// 
    /// </summary>
    public class NodeLock
    {
        /// <remarks>harmonize on byte 0.  the first byte</remarks>
        internal const int Serial128FirstRandomBytePosition = 1;

        /// <remarks>harmonize on byte 15. the 16th byte</remarks>
        internal const int Serial128LastRandomBytePosition = 16;

        /// <remarks>
        ///     harmonize on byte 16. After Serial128FirstRzandomBytePosition + (Serial128LastRandomBytePosition -
        ///     Serial128FirstRandomBytePosition + 1)
        /// </remarks>
        internal const int Serial128FirstZeroBytePosition = 17;

        /// <remarks>harmonize on byte 45. After Serial128FirstRzandomBytePosition + Serial128SharedBytesLength</remarks>
        internal const int Serial128LastZeroBytePosition = 46;

        /// <remarks>have the 14 preceding bytes of the 128 bit serial number be shared with 14 of the 87b MachineID</remarks>
        internal const int Serial128SharedBytesLength = 14;


        /// <remarks>define 22 to be an arbitrary number harmonized with the interop timestamps in K2 Evaluation code.</remarks>
        internal const int Serial128HSFirstByte = 22;

        /// <remarks>
        ///     Where and how to put this so the 87 bit generator can see it, too?  I guess maintain separate copies in K2 and
        ///     OSP
        /// </remarks>
        internal const int Serial128HSLastByte = 25;

        private readonly IHardwareDetails _details;

        private static readonly Log _log = new Log();
        /// <summary>
        /// The constructor takes an IHardwareDetails object whose keys attached
        /// node locked licenses can be verified against.
        /// </summary>
        /// <param name="details"></param>
        /// <remarks>
        /// Default constructor.  
        /// </remarks>
        public NodeLock(IHardwareDetails details)
        {
            _details = details ?? new DefaultHardwareDetails();
        }

        /// <summary>
        /// While this method really doesn't throw an exception per-se, it's declared to do so
        /// to make it interface compatible with the Java NodeLock implementation.
        /// </summary>
        /// <returns>This node's unique NodeLock value</returns>
        /// <exception cref="LicenseFrameworkException">Unable to retrieve a lock for this license due to some unexpected error, probably related to encryption.</exception>
        public byte[] GetSerialNumber()
        {
            try
            {
                // 44 random bytes supply the 22-byte halves placed before and after the hardware
                // key.
                byte[] randomInit = new byte[44];

                //fill with random bytes
                if (_details is AdfHardwareDetails)
                {
                    // For this hardware type the seed is a fixed ASCII string instead of random
                    // bytes, so the serial number is the same on every call.
                    byte[] initialValues = System.Text.Encoding.ASCII.GetBytes("xValteMex Task Factory Azure Data Factory");
                    System.Array.Copy(initialValues, 0, randomInit, 0, initialValues.Length);
                }
                else
                {
                    RandomNumberGenerator.Create().GetBytes(randomInit);
                }

                byte[] machineID = new byte[48];
                //join copy symmetric part (first 22 bytes)
                System.Array.Copy(randomInit, machineID, Serial128HSFirstByte);
                //fill 22-25 based on nodelock key
                System.Array.Copy(_details.PrimaryKey, 0, machineID, Serial128HSFirstByte, 4);

                //second part copies symmetric part at 26
                System.Array.Copy(randomInit, Serial128HSFirstByte, machineID, 26, Serial128HSFirstByte);

                // Bytes 0 and 47 are overwritten with the revision marker after the copies,
                // replacing the random values there.
                machineID[0] = machineID[47] = LicenseBinaryFormatter.ModernLicenseRevision;

                return machineID;
            }
            catch (ApplicationException e)
            {
                _log.Error ("Cann't obtain node lock", e);
                throw new LicenseFrameworkException("Could not obtain node lock information.", ErrorCode.NodeLockError);
            }
        }

        /// <remarks>based on behavior of LicenseKeyGenerationBasedOnVolumeSerialNumber.docx</remarks>
        /// <remarks>gets the 14 bytes that are shared with the 87 bits of the Machine ID/serial number.</remarks>
        /// <summary>use is strongly PROHIBITED!</summary>
        /// <remarks>this goes against the design idea and should be considered obsolete.</remarks>
        /// <summary>suggest tracking and cleaning up it's use.  It should be noted that it's use was originaly motivated</summary>
        /// <remarks>by LEGACY migration to 128bit from 87bit node locked license keys.  That is, licensinge keys generated from 87b to 128b.</remarks>
        public static bool IsSerialNumber128bits(byte[] serialNumber)
        {
            // Treats the serial as 128-bit when bytes 17-46 are all zero apart from the key bytes
            // 22-25; the array must have at least 47 bytes.
            for (int i = Serial128FirstZeroBytePosition; (i <= Serial128LastZeroBytePosition); i++) {
                if ((i < Serial128HSFirstByte || Serial128HSLastByte < i))
                {
                    if(serialNumber[i] != 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>gets the 14 bytes that are shared with the 87 bits of the Machine ID/serial number.</summary>
        /// <returns>the shared 112-bit value</returns>
        public byte[] GetShared112bits()
        {
            byte[] shared = new byte[Serial128SharedBytesLength];
            // Each call draws a fresh serial number, so these 14 bytes (positions 1-14) match a
            // later GetSerialNumber result only for the fixed-seed hardware type.
            System.Array.Copy(GetSerialNumber(), 1, shared, 0, shared.Length);

            return shared;
        }

        /// <summary>gets the 128 bit serial number, while paying attention to preserving the appropriate
        /// bytes shared with the 87 bit node lock serial number information.</summary>
        /// <param name="sharedBytes">the 14 shared bytes, or null if you don't care.</param>
        /// <returns>the 128 bit serial number</returns>
        public byte[] GetSerialNumber128bits(byte[] sharedBytes)
        {
            // Null or empty sharedBytes means leave the random bytes 1-14 in place; any length
            // other than 14 is rejected.
            if(sharedBytes != null && sharedBytes.Length != 0 && sharedBytes.Length != Serial128SharedBytesLength)
            {
                throw new ArgumentException($"Parameter sharedBytes is not null and it has unexpected length ({sharedBytes.Length}) bytes.");
            }

            byte[] serialNumber128 = GetSerialNumber();

            //zero out pre and post 87b byte sentinel
            for (int i = Serial128FirstZeroBytePosition; (i <= Serial128LastZeroBytePosition); i++) {
                if ((i < Serial128HSFirstByte || Serial128HSLastByte < i))
                {
                    serialNumber128[i] = 0;
                }
            }

            //if sharedbytes are specified, copy them in place
            if (sharedBytes != null && sharedBytes.Length == Serial128SharedBytesLength)
            {
                System.Array.Copy(sharedBytes, 0, serialNumber128, 1, sharedBytes.Length);
            }

            return serialNumber128;
        }

        /// <summary>
        ///     Supports the deprecated
        ///     {@link ValteMex.Licensing.Model.KeyGen.LicenseManagement#ValidateNodeLockInfo()} behavior.
        /// </summary>
        /// <param name="nodeData"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        /// <remarks>
        ///     Really only used for backward compatibility when the keygen relies on an identical byte aray value coming
        ///     from the remote node lock client.
        /// </remarks>
        public bool ValidateNodeLockInfo(byte[] nodeData, byte[] serialNumber, byte licenseInterfaceRevision)
        {
            return FindNodeLock(nodeData, serialNumber, licenseInterfaceRevision)!=null;
        }

        /// <summary>
        /// Given a supplied non-null serial number, return a 'key' suitable for node lock matching.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns>key</returns>
        public static byte[] GetKey(byte[] serialNumber)
        {   
            //ternary used to avoid redundant checks under resharper
            return (serialNumber!=null && serialNumber.Length==48) ? new[]{serialNumber[Serial128HSFirstByte], serialNumber[Serial128HSFirstByte+1], serialNumber[Serial128HSFirstByte + 2], serialNumber[Serial128HSLastByte]} : null;
        }

        /// <summary>Verify a serial number information against a supplid license.
        /// The serialNumber and licenseData should be identical to the byte array's used to seed/generate the license.   This method will detect licenses attempting to be tampered with.
        /// This method can also be used to automatically verify a more recent node lock version.
        /// </summary>
        /// <param name="nodeData">is the encrypted <see cref="GetSerialNumber()"/></param>
        /// <param name="serialNumber">nodeData's raw serial number data</param>
        /// <param name="licenseInterfaceRevision">License revsion from the license the serial number and node data are drawn from.  This is important as the encryption method changed (in C#) between revision 1 and revision 2.</param>
        /// <returns>the matching hardware key, or null if none matches</returns>
        public byte[] FindNodeLock(byte[] nodeData,  byte[] serialNumber, byte licenseInterfaceRevision)
        {
            if (nodeData == null)
            {
                throw new ArgumentNullException(nameof(nodeData));
            }
            if (serialNumber == null)
            {
                throw new ArgumentNullException(nameof(serialNumber));
            }

            //serial number requires proper length
            if (nodeData.Length != 48)
            {
                return null;
            }
            if (serialNumber.Length != 48)
            {
                return null;
            }
            try
            {
                //get the encryptor from the serial number
                ICryptoTransform encryptor = GetEncryptor(serialNumber, licenseInterfaceRevision);

                byte[] monthData;
                using (MemoryStream ms = new MemoryStream(nodeData))
                using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Read))
                {
                    {
                        List<byte> ba = new List<byte>();
                        int data;
                        // Padding is None, so the decrypted length equals the input length: 48
                        // bytes of node data give 48 bytes, which GetKey requires.
                        while ((data = cs.ReadByte()) != -1)
                        {
                            ba.Add((byte)data);
                        }
                        monthData = ba.ToArray();
                    }
                }

                byte[] hardwareKey = GetKey(monthData);
                if (hardwareKey == null)
                {
                    _log.Error("Invalid node lock data");
                    return null;
                }

                // PrimaryKey is tried before the alternates; the first key with equal bytes is
                // returned, so order decides which key a match reports.
                return new[] { _details.PrimaryKey }.Concat(_details.AlternateKeys).FirstOrDefault(x => hardwareKey.SequenceEqual(x));
            }
            catch (Exception e)
            {
                // Any decryption or key lookup failure is logged and reported as a missing match.
                _log.Error ("unhandled exception", e);
                //ignore exceptions and treat as a failure.
            }

            return null;

        }


        /// <summary>Create a key generating (or decrypting) ICryptoTransform based on the passed parameters.</summary>
        /// <remarks>
        /// This code previously used a static shared implementation and several attempts to provide instances required exceptional 
        /// care and memory barriers to guard against concurrent access.  Some of these were removed to avoid unnecessary 
        /// unsychronized access to memory and their was no measurable difference in timing benchmarks - generally keygen would employ an executor thread
        /// pool, but there many instances of single-threaded plugin and keygen applications, so the added complexity was unwarranted.  
        /// Accordingly, the shared instance and memory bariers usages were removed.
        /// </remarks>
        private static ICryptoTransform GetEncryptor(byte[] serialNumber, byte licenseInterfaceRevision)
        {
            if (serialNumber == null)
            {
                throw new ArgumentNullException(nameof(serialNumber));
            }

            if (serialNumber.Length != 48)
            {
                throw new ArgumentException("Invalid serialNumber length");
            }

            //version 1 uses RijndaelManaged 
            if (licenseInterfaceRevision < 2)
            {
                RijndaelManaged rmEncryption = new RijndaelManaged();
                //specify a 256 bit key to match the ssh key
                rmEncryption.KeySize = 256;
                //specify a 128 byte block size to match the ssh key
                rmEncryption.BlockSize = 128;
                rmEncryption.Padding = PaddingMode.None;

                byte[] key = new byte[32];
                // Rijndael: key = bytes 0-31 (256 bits), IV = bytes 32-47 (16 bytes, one 128-bit
                // block).
                Array.Copy(serialNumber, key, 32);
                byte[] initVector = new byte[NodeLock.Serial128LastRandomBytePosition];
                Array.Copy(serialNumber, 32, initVector, 0, NodeLock.Serial128LastRandomBytePosition);
                return rmEncryption.CreateDecryptor(key, initVector);
            }

            //version >= 2 uses TripleDES
#pragma warning disable CA5350
            TripleDES tdes = TripleDES.Create();
            //specify a 192 bit key as an MS TripleDES restriction
            tdes.KeySize = 192;
            //specify a 8 byte block size as the the MS TripleDES restriction
            tdes.BlockSize = 64;
            tdes.Padding = PaddingMode.None;

            byte[] key3Des = new byte[24];
            // TripleDES: key = bytes 0-23 (192 bits), IV = bytes 24-31 (8 bytes, one 64-bit
            // block); bytes 32-47 are unused here.
            Array.Copy(serialNumber, key3Des, 24);
            byte[] initVector3Des = new byte[8];
            Array.Copy(serialNumber, 24, initVector3Des, 0, 8);
            return tdes.CreateDecryptor(key3Des, initVector3Des);
#pragma warning restore CA5350
        }


        /// <summary>
        /// Provides a test instance that can be spun up and discarded without side effects.
        /// </summary>
        /// <returns>A test instance that may be useful in a tools context.</returns>
        internal static NodeLock GetTestInstance()
        {
            // A null argument makes the constructor use DefaultHardwareDetails, so this instance
            // still reads the real volume serial number.
            return new NodeLock(null);
        }
    }

}

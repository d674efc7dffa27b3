using System;
using System.Security.Cryptography;
using System.IO;

namespace ValteMex.Net.SNMP
{
	/// <summary>
	/// Performs encryption and decryption of SNMPv3 packets
	/// </summary>
	internal class SNMPEncryption
	{

		#region CONSTANTS
		public static int  AES256_KEYLEN = 32;
		public static int  AES192_KEYLEN = 24;
		public static int  AES128_KEYLEN = 16;
		public static int  AES_BLOCKLEN = 16;
		public static int  DES_KEYLEN = 8;
		#endregion CONSTANTS

		/// <summary>
		/// Maps the priv type to a key length of 16, 24 or 32 bytes; any other type logs an error
		/// and returns false with bufOut null.
		/// </summary>
		public static bool AES(out ByteBuffer bufOut, ByteBuffer bufIn, ByteBuffer bufIV, ByteBuffer bufKey, bool encrypt, SNMPPriv privType)
		{
			int keyLen = 0;

			// Specific AES128 or 192 or 256 crypto
			if (SNMPPriv.AES == privType)
			{
				keyLen = AES128_KEYLEN;
			}
			else if (SNMPPriv.AES192 == privType)
			{
				keyLen = AES192_KEYLEN;
			}
			else if (SNMPPriv.AES256 == privType)
			{
				keyLen = AES256_KEYLEN;
			}
			else
			{
				// Configured for crypto type that is not supported yet!
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error", String.Format("Unknown AES priv type: {0}", privType));
				}

				bufOut = null;
				return (false);
			}

			// Call the real AES method we have
			return (AES(out bufOut, bufIn, bufIV, bufKey, encrypt, keyLen));
		}


		public static bool AES(out ByteBuffer bufOut, ByteBuffer bufIn, ByteBuffer bufIV, ByteBuffer bufKey, bool encrypt, int keyLen)
		{
			bufOut = null;
			bool bRC = true;

			if (bufIn == null)
			{
				throw (new ArgumentNullException("bufIn"));
			}
			if (bufIV == null)
			{
				throw (new ArgumentNullException("bufIV"));
			}
			if (bufKey == null)
			{
				throw (new ArgumentNullException("bufKey"));
			}

			// The key and IV may be longer than needed and are cut to size, but a shorter one is
			// rejected before any data is padded.
			if (bufKey.DataSize < keyLen)
			{
				throw (new ArgumentException("bufKey.DataSize < keyLen"));
			}
			if (bufIV.DataSize < AES_BLOCKLEN)
			{
				throw (new ArgumentException("bufIV.DataSize < AES_BLOCKLEN"));
			}

			// Truncating sets DataSize on the caller's buffers, so the caller sees the key and IV
			// shortened after the call.
			if (bufKey.DataSize > keyLen)
			{
				bufKey.DataSize = keyLen;
			}
			if (bufIV.DataSize > AES_BLOCKLEN)
			{
				bufIV.DataSize = AES_BLOCKLEN;
			}

			// Save the length we need to end up with, we'll need to add padding
			// to the buffer to enable encryption to happen, but we only need to capture those
			// bytes that are needed.
			int origInLength = bufIn.DataSize;
			// Zeros are appended to the caller's bufIn until it is a whole number of 16-byte
			// blocks; for example, 37 bytes become 48. The input buffer is modified in place.
			while ((bufIn.DataSize % AES_BLOCKLEN) != 0)
			{
				// Need to get it to a full block size before we can encrypt or decrypt.
				bufIn.AppendToBuffer((byte)0);
			}

			AesCfbOpenSSL symAlg = new AesCfbOpenSSL();

			symAlg.KeySize = (keyLen * 8);

			symAlg.Key = bufKey.NewByteArray();
			symAlg.IV = bufIV.NewByteArray();

			// CFB mode makes each output byte correspond to one input byte, so the padded tail can
			// be cut away after processing.
			symAlg.Mode = CipherMode.CFB;
			symAlg.Padding = PaddingMode.Zeros;

			MemoryStream inMS = new MemoryStream(bufIn.NewByteArray());
			MemoryStream outMS = new MemoryStream();

			CryptoStream crStream = null;

			try
			{
				if (encrypt)
				{
					crStream = new CryptoStream(inMS, symAlg.CreateEncryptor(), CryptoStreamMode.Read);
				}
				else
				{
					crStream = new CryptoStream(inMS, symAlg.CreateDecryptor(), CryptoStreamMode.Read);
				}
				int bytesRead = 0;
				int bufSize = 1024;    // 1k
				int total = 0;
				byte[] buf = new byte[bufSize];
				while (true)
				{
					bytesRead = crStream.Read(buf, 0, bufSize);
					if (bytesRead == 0)
					{
						// All done
						break;
					}
					outMS.Write(buf, 0, bytesRead);
					total += bytesRead;
				}
			}
			catch (Exception e)
			{
				// Internally, encrypting and decrypting can cause exceptions.
				// This can happen when snmp implementations have different opinions
				// on how to encrypt/decrypt given data and Hash keys.
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error", String.Format("AES Error: {0}", e.Message));
				}
				// A crypto failure is logged and reported as false instead of being thrown, and
				// bufOut stays null.
				bRC = false;
			}
			finally
			{
				// This cleans up the crypto stream plug in.
				if (crStream != null)
				{
					crStream.Close();
				}
				if (inMS != null)
				{
					inMS.Close();
				}
			}

			if (outMS != null)
			{
				if (bRC)
				{
					bufOut = new ByteBuffer(outMS.ToArray());
					outMS.Close();
					// Return it only to the length it started as
					bufOut.DataSize = origInLength;
				}
			}

			if (symAlg != null)
			{
				symAlg.Clear();
				symAlg = null;
			}

			return (bRC);
		}


		public static bool DES56(out ByteBuffer bufOut, ByteBuffer bufIn, ByteBuffer bufIV, ByteBuffer bufKey, bool encrypt)
		{
			bufOut = null;
			bool bRC = true;

			if (bufIn == null)
			{
				throw (new ArgumentNullException("bufIn"));
			}
			if (bufIV == null)
			{
				throw (new ArgumentNullException("bufIV"));
			}
			if (bufKey == null)
			{
				throw (new ArgumentNullException("bufKey"));
			}

			// DES uses one 8-byte value for the key length, the IV length and the block size.
			if (bufKey.DataSize < DES_KEYLEN)
			{
				throw (new ArgumentException("bufKey size < 8 bytes"));
			}
			if (bufIV.DataSize < DES_KEYLEN)
			{
				throw (new ArgumentException("bufIV size < 8 bytes"));
			}

			if (bufKey.DataSize > DES_KEYLEN)
			{
				bufKey.DataSize = DES_KEYLEN;
			}
			if (bufIV.DataSize > DES_KEYLEN)
			{
				bufIV.DataSize = DES_KEYLEN;
			}

			// Padding is appended to the caller's bufIn. Unlike AES, the output is not trimmed, so
			// the result stays a whole number of 8-byte blocks.
			while ((bufIn.DataSize % DES_KEYLEN) != 0)
			{
				// Need to get it to a 8 byte or block size in order for Encryption/Decryption to work
				bufIn.AppendToBuffer((byte)0);
			}

			DESCryptoServiceProvider symAlg = new DESCryptoServiceProvider();

			symAlg.Key = bufKey.NewByteArray();
			symAlg.IV = bufIV.NewByteArray();

            // CBC mode chains each block to the previous one, so only whole blocks can be
            // processed.
            symAlg.Mode = CipherMode.CBC;
            symAlg.Padding = PaddingMode.Zeros;

			MemoryStream inMS = new MemoryStream(bufIn.NewByteArray());
			MemoryStream outMS = new MemoryStream();

			CryptoStream crStream = null;

			try
			{
				if (encrypt)
				{
					crStream = new CryptoStream(inMS, symAlg.CreateEncryptor(), CryptoStreamMode.Read);
				}
				else
				{
					crStream = new CryptoStream(inMS, symAlg.CreateDecryptor(), CryptoStreamMode.Read);
				}
				int bytesRead = 0;
				int bufSize = 1024;    // 1k
				int total = 0;
				byte[] buf = new byte[bufSize];
				while (true)
				{
					bytesRead = crStream.Read(buf, 0, bufSize);
					if (bytesRead == 0)
					{
						// All done
						break;
					}
					outMS.Write(buf, 0, bytesRead);
					total += bytesRead;
				}
			}
			catch (Exception e)
			{
				// Internally, encrypting and decrypting can cause exceptions.
				// This can happen when snmp implementations have different opinions
				// on how to encrypt/decrypt given data and Hash keys.
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error", String.Format("DES Error: {0}", e.Message));
				}
				bRC = false;
			}
			finally
			{
				// This cleans up the crypto stream plug in.
				if (crStream != null)
				{
					crStream.Close();
				}
				if (inMS != null)
				{
					inMS.Close();
				}
			}

			if (outMS != null)
			{
				if (bRC)
				{
					bufOut = new ByteBuffer(outMS.ToArray());
					outMS.Close();
				}
			}
	
			if (symAlg != null)
			{
				symAlg.Clear();
				symAlg = null;
			}

			return (bRC);
		}
		
		public static bool HMAC(out ByteBuffer bufOut, ByteBuffer bufIn, ByteBuffer bufKey, SNMPAuth Alg)
		{
			bufOut = null;

			if (bufIn == null)
			{
				throw (new ArgumentNullException("bufIn"));
			}
			if (bufKey == null)
			{
				throw (new ArgumentNullException("bufKey"));
			}
			// Empty input or an empty key throws instead of returning false; only failures inside
			// the hash step return false.
			if (bufIn.DataSize == 0)
			{
				throw (new ArgumentException("bufIn.DataSize == 0"));
			}
			if (bufKey.DataSize == 0)
			{
				throw (new ArgumentException("bufKey.DataSize == 0"));
			}

			try
			{
				switch (Alg)
				{
					case SNMPAuth.MD5:
					{
						HMACMD5 md5 = new HMACMD5();	// No IV for HMAC
						if (md5 != null)
						{
							md5.Key = bufKey.NewByteArray();

							byte[] hmacData = md5.ComputeHash(bufIn.NewByteArray());
							bufOut = new ByteBuffer(hmacData);

							md5.Clear();
						}
						break;
					}
					case SNMPAuth.SHA1:
					{
						HMACSHA1 sha1 = new HMACSHA1();
						if (sha1 != null)
						{
							sha1.Key = bufKey.NewByteArray();

							byte[] hmacData = sha1.ComputeHash(bufIn.NewByteArray());
							bufOut = new ByteBuffer(hmacData);

							sha1.Clear();
						}
						break;
					}
					// An unsupported algorithm still returns true with bufOut null, so callers
					// have to check bufOut as well as the return value.
					default:
					{
						break;
					}
				}

			}
			catch (Exception e)
			{
				// Internally, encrypting and decrypting can cause exceptions.
				// This can happen when snmp implementations have different opinions
				// on how to encrypt/decrypt given data and Hash keys.
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error", String.Format("SNMPEncryption HMAC Error: {0}", e.Message));
				}
				return (false);
			}

			return (true);
		}

		public static bool Hash(out ByteBuffer bufOut, ByteBuffer bufIn, SNMPAuth Alg)
		{
			bufOut = null;

			if (bufIn == null)
			{
				throw (new ArgumentNullException("bufIn == null"));
			}
			if (bufIn.DataSize == 0)
			{
				throw (new ArgumentException("bufIn == null"));
			}

			try
			{
				switch (Alg)
				{
					case SNMPAuth.MD5:
					{
						MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
						if (md5 != null)
						{
							byte[] hashData = md5.ComputeHash(bufIn.NewByteArray());
							bufOut = new ByteBuffer(hashData);

							md5.Clear();
						}
						break;
					}
					case SNMPAuth.SHA1:
					{
						SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
						if (sha1 != null)
						{
							byte[] hashData = sha1.ComputeHash(bufIn.NewByteArray());
							bufOut = new ByteBuffer(hashData);

							sha1.Clear();
						}
						break;
					}
					// As with HMAC, an unknown algorithm returns true and leaves bufOut null.
					default:
					{
						break;
					}
				}

			}
			catch (Exception e)
			{
				// Internally, encrypting and decrypting can cause exceptions.
				// This can happen when snmp implementations have different opinions
				// on how to encrypt/decrypt given data and Hash keys.
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error", String.Format("SNMPEncryption Hash Error: {0}", e.Message));
				}
				return (false);
			}
			return (true);
		}

		public static bool PasswordToKey(out ByteBuffer bufOut, ByteBuffer bufIn, SNMPAuth Alg)
		{
			bufOut = null;

			if (bufIn == null)
			{
				throw (new ArgumentNullException("bufIn == null"));
			}
			if (bufIn.DataSize == 0)
			{
				throw (new ArgumentException("bufIn.DataSize == 0"));
			}

			// The password is repeated to fill 16384 blocks of 64 bytes, which is 1,048,576 bytes
			// in total, and that stream is hashed.
			int count = 16384, i = 0;

			MD5CryptoServiceProvider md5 = null;
			SHA1CryptoServiceProvider sha = null;
			HashAlgorithm hash = null;

			try
			{
				// Select algorithm
				switch (Alg)
				{
					case SNMPAuth.MD5:
					{
						md5 = new MD5CryptoServiceProvider();
						hash = md5;
						break;
					}
					case SNMPAuth.SHA1:
					{
						sha = new SHA1CryptoServiceProvider();
						hash = sha;
						break;
					}
					default:
					{
						break;
					}
				}
				if (hash != null)
				{
					// 64 bytes needed for encryption
					byte[] buf = new byte[64];

					int l = bufIn.DataSize;
					// The backing array is read directly with the index taken modulo DataSize, so
					// only the first l bytes are used and a short password repeats; for example,
					// with "abc" the stream is abcabc and so on.
					byte[] bIn = bufIn.Buffer;

					while (count-- > 0)
					{
						for (int n = 0; n < 64; n++)
						{
							buf[n] = bIn[i % l];
							++i;
						}

						// After 16383 blocks have gone through TransformBlock, the last block is
						// held back and passed to TransformFinalBlock below, so exactly 16384
						// blocks are hashed.
						if (count == 0)
						{
							break;
						}
						hash.TransformBlock(buf, 0, 64, buf, 0);
					}
					hash.TransformFinalBlock(buf, 0, 64);

					switch (Alg)
					{
						case SNMPAuth.MD5:
						{
							bufOut = new ByteBuffer((byte[])md5.Hash.Clone());
							md5.Clear();
							// The digest is 16 bytes for MD5 and 20 bytes for SHA-1.
							bufOut.DataSize = 16;
							break;
						}
						case SNMPAuth.SHA1:
						{
							bufOut = new ByteBuffer((byte[])sha.Hash.Clone());
							sha.Clear();
							bufOut.DataSize = 20;
							break;
						}
						default:
						{
							break;
						}
					}
				}

			}
			catch (Exception e)
			{
				// Internally, encrypting and decrypting can cause exceptions.
				// This can happen when snmp implementations have different opinions
				// on how to encrypt/decrypt given data and Hash keys.
				if (SNMPLog.IsLogEnabled("Error"))
				{
					SNMPLog.LogMessage("Error", String.Format("SNMPEncryption PasswordToKey Error: {0}", e.Message));
				}
				return (false);
			}
			return (true);
		}

		
		public static bool RNG(out ByteBuffer bufOut, int SizeInBytes)
		{
			bufOut = null;

			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			// A negative SizeInBytes throws from the array allocation, and zero returns an empty
			// buffer with true.
			byte[] randdata = new byte[SizeInBytes];		// Make a buffer "SizeInBytes" long
			if ((rng != null) && (randdata != null))
			{
				rng.GetBytes(randdata);
				bufOut = new ByteBuffer(randdata);
				return (true);
			}
			return (false);
		}

	}
}

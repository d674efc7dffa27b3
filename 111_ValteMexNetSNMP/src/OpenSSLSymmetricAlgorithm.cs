/*
 * Wraps OpenSSL's EVP cipher API as an ICryptoTransform that supports only AES in CFB mode, with
 * 128-, 192- or 256-bit keys. Each instance works in one direction, and its native context is
 * created lazily on the first TransformBlock or TransformFinalBlock call. Padding is added by
 * PadBlock before encryption and removed by DepadBlock after decryption. When decrypting with
 * PKCS7 or ANSIX923, TransformBlock holds back the last ciphertext block in depadBuffer so that
 * TransformFinalBlock can strip padding from it. TransformFinalBlock, most argument failures and
 * every OpenSSL error call Cleanup, which frees the native context and makes the object unusable.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security;

namespace ValteMex.Net.SNMP
{
    internal sealed class OpenSSLSymmetricAlgorithm : ICryptoTransform
    {

        #region Fields
        /// <summary>
        /// Block size in bits. InputBlockSize and OutputBlockSize divide it by 8, so 128 gives
        /// 16-byte blocks.
        /// </summary>
        private readonly int blockSize;
        private readonly PaddingMode paddingMode;
        private readonly CipherMode cipherMode;
        /// <summary>
        /// The key and IV are cloned in the constructor, so later changes to the caller's arrays do
        /// not reach the cipher. CreateCipher picks the AES variant from the key length.
        /// </summary>
        private readonly byte[] key;
        private readonly byte[] iv;
        /// <summary>
        /// Selects which of the two context pointers is allocated. Only one of them is ever used by
        /// an instance.
        /// </summary>
        private readonly bool encrypt;

        /// <summary>
        /// Stays null until the first TransformBlock call in PKCS7 or ANSIX923 decryption. Once
        /// set, it always holds exactly InputBlockSize bytes.
        /// </summary>
        private byte[] depadBuffer;  // last ciphertext block kept back while decrypting to get proper depad
        private int feedbackSize;   // unuzed yet

        // cipher related parameters
        private bool initialized;
        /// <summary>
        /// Set by Cleanup and never reset, so every transform call after it throws AesCfbException.
        /// </summary>
        private bool cleaned;

        private IntPtr cipherPtr;  // OpenSSL specific structure of evp_cipher
        private IntPtr cipherCtxEncPtr; // OpenSSL specific structure of evp_cipher_ctx
        private IntPtr cipherCtxDecPtr; // OpenSSL specific structure of evp_cipher_ctx

        /// <summary>
        /// Copies taken with Marshal.PtrToStructure after initialisation. Later changes in native
        /// memory do not show up in them.
        /// </summary>
        internal OpenSSLWrapper.EVP_CIPHER cipherRaw;  // manajed structure convertedd from OpenSSL
        internal OpenSSLWrapper.EVP_CIPHER_CTX cipherCtxRaw; // manajed structure convertedd from OpenSSL
        #endregion

        #region Properties
        /// <summary>
        /// False because TransformFinalBlock ends with Cleanup, which leaves the object unusable.
        /// </summary>
        public bool CanReuseTransform
        {
            get { return false; }
        }

        /// <summary>
        /// TransformBlock accepts any positive multiple of InputBlockSize in one call.
        /// </summary>
        public bool CanTransformMultipleBlocks
        {
            get { return true;}
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Only stores the arguments. No native work happens here, so an unsupported mode or key
        /// length is reported only on the first transform call.
        /// </summary>
        [System.Security.SecurityCritical]
        public OpenSSLSymmetricAlgorithm(int blockSize, int feedbackSize, byte[] key, byte[] iv, CipherMode cipherMode, PaddingMode paddingMode, bool encrypt)
        {
            this.blockSize = blockSize;
            this.cipherMode = cipherMode;
            this.paddingMode = paddingMode;
            this.key = (byte[])key.Clone();
            this.iv = (byte[])iv.Clone();
            this.feedbackSize = feedbackSize;
            this.encrypt = encrypt;
        }
        #endregion
        #region Methods

        /// <summary>
        /// Must run before any EncryptBlocks or DecryptBlocks call. Both transform methods call it
        /// when initialized is false.
        /// </summary>
        private void InitializeOpenSSL()
        {
            CreateCipher();
            int openSslPad;
            // Maps the managed padding choice to OpenSSL's padding flag: 0 for None and 1 for
            // every other mode.
            if (paddingMode == PaddingMode.None)
                openSslPad = 0;
            else
                openSslPad = 1;

            if (encrypt)
            {
                cipherCtxEncPtr = OpenSSLWrapper.OpenSSLMalloc(Marshal.SizeOf(typeof(OpenSSLWrapper.EVP_CIPHER_CTX)));
                if (cipherCtxEncPtr == IntPtr.Zero)
                    throw new AesCfbException("Not able to allocate cipher encryption context");

                OpenSSLWrapper.EVP_CIPHER_CTX_init(cipherCtxEncPtr);

                // Binds the cipher, key and IV to the encryption context. The call returns 1 on
                // success, and anything else goes to HandleOpenSSLError, which throws.
                if (OpenSSLWrapper.EVP_EncryptInit_ex(cipherCtxEncPtr, cipherPtr, IntPtr.Zero, key, iv) != 1)
                    HandleOpenSSLError();

                // Passes no new cipher, key or IV, so the values set by the previous call stay in
                // place.
                if (OpenSSLWrapper.EVP_EncryptInit_ex(cipherCtxEncPtr, IntPtr.Zero, IntPtr.Zero, null, null) != 1)
                    HandleOpenSSLError();

                if (OpenSSLWrapper.EVP_CIPHER_CTX_set_padding(cipherCtxEncPtr, openSslPad) != 1)
                    HandleOpenSSLError();

                cipherCtxRaw = (OpenSSLWrapper.EVP_CIPHER_CTX)Marshal.PtrToStructure(cipherCtxEncPtr, typeof(OpenSSLWrapper.EVP_CIPHER_CTX));
            }
            else
            {
                cipherCtxDecPtr = OpenSSLWrapper.OpenSSLMalloc(Marshal.SizeOf(typeof(OpenSSLWrapper.EVP_CIPHER_CTX)));
                if (cipherCtxDecPtr == IntPtr.Zero)
                    throw new AesCfbException("Not able to allocate cipher decryption context");

                OpenSSLWrapper.EVP_CIPHER_CTX_init(cipherCtxDecPtr);

                // Decryption is set up in stages. First the cipher is bound with no key (the final
                // argument 0 means decrypt), then the key length and padding are set, and the key
                // and IV are supplied last.
                if (OpenSSLWrapper.EVP_CipherInit_ex(cipherCtxDecPtr, cipherPtr, IntPtr.Zero, null, null, 0) != 1)
                    HandleOpenSSLError();

                if (OpenSSLWrapper.EVP_CIPHER_CTX_set_key_length(cipherCtxDecPtr, key.Length) != 1)
                    HandleOpenSSLError();

                if (OpenSSLWrapper.EVP_CIPHER_CTX_set_padding(cipherCtxDecPtr, openSslPad) != 1)
                    HandleOpenSSLError();

                if (OpenSSLWrapper.EVP_CipherInit_ex(cipherCtxDecPtr, cipherPtr, IntPtr.Zero, key, iv, 0) != 1)
                    HandleOpenSSLError();

                cipherCtxRaw = (OpenSSLWrapper.EVP_CIPHER_CTX)Marshal.PtrToStructure(cipherCtxDecPtr, typeof(OpenSSLWrapper.EVP_CIPHER_CTX));
            }
            // Set only after every step has succeeded. A failure earlier throws through
            // HandleOpenSSLError, which also marks the object cleaned.
            initialized = true;
        }

        /// <summary>
        /// Decrypts inputCount bytes through temporary arrays and copies the res bytes OpenSSL
        /// produced to outputBuffer at outputOffset. The caller must leave room for res bytes
        /// there.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private int DecryptBlocks(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            int res;
            // OpenSSL reads and writes from index 0 of the arrays it is given, so the requested
            // ranges are copied through temporary arrays.
            byte[] input = new byte[inputCount];
            Buffer.BlockCopy(inputBuffer, inputOffset, input, 0, inputCount);
            // One extra block of room is allowed beyond the input, in case OpenSSL writes more
            // than inputCount bytes.
            byte[] output = new byte[inputCount + InputBlockSize];
            if (OpenSSLWrapper.EVP_DecryptUpdate(cipherCtxDecPtr, output, out res, input, inputCount) !=1)
                HandleOpenSSLError();
            Buffer.BlockCopy(output, 0, outputBuffer, outputOffset, res);
            return res;
        }

        /// <summary>
        /// Encrypts count bytes at offset and writes the result back in place over the same range,
        /// returning the number of bytes OpenSSL wrote.
        /// </summary>
        [System.Security.SecurityCritical]
        private int EncryptBlocks(byte[] buffer, int offset, int count)
        {
            int res;
            // Only count bytes from offset are encrypted, through a temporary array, and the
            // result is written back to the same range of buffer.
            byte[] block = new byte[count];
            Buffer.BlockCopy(buffer, offset, block, 0, count);
            // The same array is passed as both input and output, so OpenSSL encrypts it in place.
            if (OpenSSLWrapper.EVP_EncryptUpdate(cipherCtxEncPtr, block, out res, block, count) != 1)
                HandleOpenSSLError();
            Buffer.BlockCopy(block, 0, buffer, offset, res);
            return res;
        }

        /// <summary>
        /// Returns a new array padded to whole blocks. For example, with 16-byte blocks and count
        /// 20, padding is 12: PKCS7 gives 32 bytes with the last 12 equal to 12, and ANSIX923 gives
        /// 32 bytes with zeros and a final 12. With count 32, PKCS7 adds a full block of 16s, while
        /// Zeros adds nothing.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        private byte[] PadBlock(byte[] block, int offset, int count)
        {
            int padding = InputBlockSize - (count % InputBlockSize);
            byte[] paddedBlock;
            switch (paddingMode)
            {
                case PaddingMode.None:
                    // With no padding, the input must already be a whole number of blocks.
                    if ((count % InputBlockSize) != 0) throw new CryptographicException("partial block");
		            paddedBlock = new byte[count];
                    Buffer.BlockCopy(block, offset, paddedBlock, 0, paddedBlock.Length);
                break;
                case PaddingMode.PKCS7:
                    paddedBlock = new byte[count + padding];
                    Buffer.BlockCopy(block, offset, paddedBlock, 0, count);
                    for (int i = count; i < paddedBlock.Length; i++) paddedBlock[i] = (byte)padding;
                break;
                case PaddingMode.Zeros:
                    // Zeros adds nothing when count is already aligned, so count 0 yields an empty
                    // array.
                    if (padding == InputBlockSize) padding = 0;
                    paddedBlock = new byte[count + padding];
                    Buffer.BlockCopy(block, offset, paddedBlock, 0, count);
                break;
                case PaddingMode.ANSIX923:
                    paddedBlock = new byte[count + padding];
                    Buffer.BlockCopy(block, offset, paddedBlock, 0, count);
                    paddedBlock[paddedBlock.Length - 1] = (byte)padding;
                break;
                default:
			        throw new CryptographicException("unknown padding mode");
            }
            return paddedBlock;
        }

        // Runs when Decrypting.
        [System.Security.SecuritySafeCritical]
        private byte[] DepadBlock(byte[] block, int offset, int count)
        {
            int padBytes;
            switch (paddingMode)
            {
                case PaddingMode.None:
                // Nothing is stripped for Zeros, so trailing zero bytes remain in the output.
                case PaddingMode.Zeros:
                    padBytes = 0;
                break;
                case PaddingMode.PKCS7:
                    padBytes = block[offset + count - 1];

                    if ((padBytes <= 0) || (padBytes > InputBlockSize))
                    {
                        Cleanup();
                        throw new CryptographicException("invalid padding");
                    }

                    for (int i = offset + count - padBytes; i < offset + count; i++)
                    {
                        if (block[i] != padBytes)
                        {
                            Cleanup();
                            throw new CryptographicException("invalid padding");
                        }
                    }
                break;
                    case PaddingMode.ANSIX923:
                    padBytes = block[offset + count - 1];

                    if ((padBytes <= 0) || (padBytes > InputBlockSize))
                    {
                        Cleanup();
                        throw new CryptographicException("invalid padding");
                    }
                    for (int i = offset + count - padBytes; i < offset + count - 1; i++)
                    {
                        if (block[i] != 0)
                        {
                            Cleanup();
                            throw new CryptographicException("invalid padding");
                        }
                    }
                break;
                default:
                    Cleanup();
                    throw new CryptographicException("Unknown padding mode");
            }

            byte[] depaddedBlock = new byte[count - padBytes];
            Buffer.BlockCopy(block, offset, depaddedBlock, 0, depaddedBlock.Length);
            return depaddedBlock;
        }

        #endregion
        #region Interface Methods



        /// <summary>
        /// Validates the arguments and calls Cleanup on any failure. The cleaned check comes after
        /// the argument checks, so bad arguments on a cleaned object still raise argument
        /// exceptions. Returns the number of bytes written, which can be less than inputCount while
        /// decrypting.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            if (inputBuffer == null)
            {
                Cleanup();
                throw new ArgumentNullException("inputBuffer");
            }
            if (inputOffset < 0)
            {
                Cleanup();
                throw new ArgumentOutOfRangeException("inputOffset");
            }
            if (inputCount <= 0)
            {
                Cleanup();
                throw new ArgumentOutOfRangeException("inputCount");
            }
            if ((inputCount % InputBlockSize) != 0)
            {
                Cleanup();
                throw new ArgumentOutOfRangeException("inputCount", "Cryptography must transform whole block");
            }
            if (inputCount > (inputBuffer.Length - inputOffset))
            {
                Cleanup();
                throw new ArgumentOutOfRangeException("outputOffset", "Cryptography transform beyond end of buffer");
            }
            if (outputBuffer == null)
            {
                Cleanup();
                throw new ArgumentNullException("outputBuffer");
            }
            if (inputCount > (outputBuffer.Length - outputOffset))
            {
                Cleanup();
                throw new ArgumentOutOfRangeException("outputOffset", "Cryptography transform beyond end of buffer");
            }
            if (cleaned)
            {
                throw new AesCfbException("Not allowed to reuse cleaned object");
            }
            if (!initialized)
                InitializeOpenSSL();

            int result = 0;
            if (encrypt)
            {
                // The plaintext is copied into the output range first and then encrypted there in
                // place.
                Buffer.BlockCopy(inputBuffer, inputOffset, outputBuffer, outputOffset, inputCount);
                result = EncryptBlocks(outputBuffer, outputOffset, inputCount);
            }
            else if (paddingMode == PaddingMode.PKCS7 || paddingMode == PaddingMode.ANSIX923)
            {
                // The last ciphertext block is kept back so TransformFinalBlock can remove its padding.
                byte[] cipherBuffer = new byte[(depadBuffer == null ? 0 : depadBuffer.Length) + inputCount];
                if (depadBuffer != null)
                    Buffer.BlockCopy(depadBuffer, 0, cipherBuffer, 0, depadBuffer.Length);
                Buffer.BlockCopy(inputBuffer, inputOffset, cipherBuffer, cipherBuffer.Length - inputCount, inputCount);
                // Worked example with 16-byte blocks: 16 bytes are held and 32 new bytes arrive,
                // so cipherBuffer is 48 bytes, 32 are decrypted, and the last 16 are held. On the
                // very first call with 16 bytes, toDecrypt is 0, nothing is written, and the
                // method returns 0.
                int toDecrypt = cipherBuffer.Length - InputBlockSize;
                depadBuffer = new byte[InputBlockSize];
                Buffer.BlockCopy(cipherBuffer, toDecrypt, depadBuffer, 0, InputBlockSize);
                if (toDecrypt > 0)
                    result = DecryptBlocks(cipherBuffer, 0, toDecrypt, outputBuffer, outputOffset);
            }
            else
            {
                // With None or Zeros padding, no block needs to be held back, so the input is
                // decrypted directly.
                result = DecryptBlocks(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            }
            return result;
        }


        /// <summary>
        /// When encrypting, pads the input and encrypts the whole padded array. When decrypting,
        /// requires whole blocks, puts any held-back block first, decrypts, and strips the padding.
        /// Always ends with Cleanup, so the object cannot be used again afterwards.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            if (inputBuffer == null)
            {
                Cleanup();
                throw new ArgumentNullException("inputBuffer");
            }
            if (inputOffset < 0)
            {
                Cleanup();
                throw new ArgumentOutOfRangeException("inputOffset");
            }
            if (inputCount < 0)
            {
                Cleanup();
                throw new ArgumentOutOfRangeException("inputCount");
            }
            if (inputCount > (inputBuffer.Length - inputOffset))
            {
                Cleanup();
                throw new ArgumentOutOfRangeException("inputCount", "Cryptography Transform beyond end of buffer");
            }
            if (cleaned)
            {
                throw new AesCfbException("Not allowed to reuse cleaned object");
            }
            if (!initialized)
                InitializeOpenSSL();

            byte[] finalBlock = null;

            if (encrypt)
            {
                finalBlock = PadBlock(inputBuffer, inputOffset, inputCount);
                // PadBlock can return an empty array, for example with None or Zeros and
                // inputCount 0. Encryption is skipped in that case.
                if (finalBlock.Length > 0)
                    EncryptBlocks(finalBlock, 0, finalBlock.Length);
            }
            else
            {
                // A partial final block is rejected in every padding mode.
                if ((inputCount % InputBlockSize) != 0)
                {
                    Cleanup();
                    throw new CryptographicException("Cryptography PartialBlock not supported");
                }

                byte[] cipherBuffer;
                // depadBuffer holds the ciphertext block kept back by TransformBlock, if any.
                if (depadBuffer == null)
                {
                    cipherBuffer = new byte[inputCount];
                    Buffer.BlockCopy(inputBuffer, inputOffset, cipherBuffer, 0, inputCount);

                }
                else
                {
                    cipherBuffer = new byte[depadBuffer.Length + inputCount];
                    Buffer.BlockCopy(depadBuffer, 0, cipherBuffer, 0, depadBuffer.Length);
                    Buffer.BlockCopy(inputBuffer, inputOffset, cipherBuffer, depadBuffer.Length, inputCount);
                }
                // cipherBuffer is empty only when no block was held back and inputCount is 0. The
                // result is then an empty array, and depadding is skipped.
                if (cipherBuffer.Length > 0)
                {
                    // One extra block of space is reserved, as in DecryptBlocks. count is the
                    // number of bytes actually decrypted, and DepadBlock trims them.
                    finalBlock = new byte[cipherBuffer.Length + InputBlockSize];
                    int count = DecryptBlocks(cipherBuffer, 0, cipherBuffer.Length, finalBlock, 0);
                    finalBlock = DepadBlock(finalBlock, 0, count);
                }
                else
                {
                    finalBlock = new byte[0];
                }
            }
            Cleanup();
            return finalBlock;
        }




        public int InputBlockSize
        {
            get { return blockSize / 8; }
        }
        public int OutputBlockSize
        {
            get { return blockSize / 8; }
        }

        /// <summary>
        /// Accepts only CipherMode.CFB and picks the AES function from the key length in bits. For
        /// example, a 16-byte key gives 128 and selects EVP_aes_128_cfb128. Any other length or
        /// mode calls Cleanup and throws.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal void CreateCipher()
        {
            IntPtr cipherPtrTmp;

            // CFB - check length of key and according it set way of encryption
            switch (cipherMode)
            {
                case System.Security.Cryptography.CipherMode.CFB:

                    switch (key.Length * 8)
                    {
                        case 128:
                            cipherPtrTmp = OpenSSLWrapper.EVP_aes_128_cfb128();
                            break;
                        case 192:
                            cipherPtrTmp = OpenSSLWrapper.EVP_aes_192_cfb128();
                            break;
                        case 256:
                            cipherPtrTmp = OpenSSLWrapper.EVP_aes_256_cfb128();
                            break;
                        default:
                            Cleanup();
                            throw new CryptographicException("Not supported Ciher mode - not allowed key length");
                    }
                    break;
                default:
                    Cleanup();
                    throw new CryptographicException("Not supported Ciher mode");
            }
            // The chosen OpenSSL function returned a null cipher pointer.
            if (cipherPtrTmp == IntPtr.Zero)
            {
                Cleanup();
                throw new AesCfbException("Not able to initialize cipher mode");
            }
            cipherPtr = cipherPtrTmp;
            // Keeps a managed copy of the native cipher structure.
            cipherRaw = (OpenSSLWrapper.EVP_CIPHER)System.Runtime.InteropServices.Marshal.PtrToStructure(cipherPtrTmp, typeof(OpenSSLWrapper.EVP_CIPHER));
        }

        /// <summary>
        /// Frees whichever contexts exist and zeroes their pointers, so repeated calls do not free
        /// the same memory twice. The finally block marks the object cleaned even if a native call
        /// throws.
        /// </summary>
        private void Cleanup()
        {
            try
            {
                if (cipherCtxDecPtr != IntPtr.Zero)
                {
                    OpenSSLWrapper.EVP_CIPHER_CTX_cleanup(cipherCtxDecPtr);
                    OpenSSLWrapper.CRYPTO_free(cipherCtxDecPtr);
                    cipherCtxDecPtr = IntPtr.Zero;
                }
                if (cipherCtxEncPtr != IntPtr.Zero)
                {
                    OpenSSLWrapper.EVP_CIPHER_CTX_cleanup(cipherCtxEncPtr);
                    OpenSSLWrapper.CRYPTO_free(cipherCtxEncPtr);
                    cipherCtxEncPtr = IntPtr.Zero;
                }
            }
            finally
            {
                cleaned = true;
            }


        }
        /// <summary>
        /// Never returns normally. It builds an OpenSslException from OpenSSL's error state, cleans
        /// up, and throws it. If that exception could not be built, it throws AesCfbException
        /// instead. A throw inside finally replaces any exception thrown by CreateException.
        /// </summary>
        private void HandleOpenSSLError()
        {

            OpenSslException exception = null;
            try
            {
                exception = OpenSslException.CreateException();
            }
            finally
            {
                Cleanup();
                if (exception != null)
                {
                    throw exception;
                }
                throw new AesCfbException("Not able to create OpenSslException");
            }


        }

        #endregion

        #region IDispose Implementation Methods 
        [System.Security.SecuritySafeCritical]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does nothing once the object is cleaned, for example after TransformFinalBlock. Cleanup
        /// runs only when disposing is true.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!cleaned)
            {
                if (disposing)
                {
                    Cleanup();
                }
            }
        }


        #endregion


    }





}

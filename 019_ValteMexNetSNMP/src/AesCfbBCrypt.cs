/*
 * Runs AES in CFB mode through the Windows CNG BCrypt API behind the .NET SymmetricAlgorithm
 * interface. BCryptAesCfb opens one AES algorithm provider per instance and keeps its chaining
 * mode in the provider's ChainingMode property. Each CreateEncryptor or CreateDecryptor call
 * imports the key as a KeyDataBlob, stores the IV and CFB segment length on the new key handle,
 * and gives that handle to a BCryptAesAlgorithm transform that owns it. The transform checks
 * buffer ranges, pins the arrays and calls BCryptEncrypt or BCryptDecrypt, adding zero padding
 * itself on the final encrypt block. BCryptNative wraps the native calls, turns error-severity
 * NTSTATUS results into Win32Exception, and releases handles through SafeHandle subclasses.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Helpers for using BCrypt primitives.
    /// </summary>
    internal static class BCryptNative
    {
        /// <summary>
        /// These strings go to BCrypt by value, and the Mode getter compares the string BCrypt
        /// returns against BCRYPT_CHAIN_MODE_CFB, so that constant must match the provider's text
        /// exactly.
        /// </summary>
        public const string BCRYPT_AES_ALGORITHM = "AES";
        public const string BCRYPT_CHAINING_MODE = "ChainingMode";
        public const string BCRYPT_CHAIN_MODE_CFB = "ChainingModeCFB";
        public const string BCRYPT_KEY_DATA_BLOB = "KeyDataBlob";
        public const string BCRYPT_INITIALIZATION_VECTOR = "IV";
        public const string BCRYPT_MESSAGE_BLOCK_LENGTH = "MessageBlockLength";

        /// <summary>
        /// Opens the default implementation of the named algorithm, with no implementation name and
        /// no flags. The handle comes back in a SafeAlgorithmHandle that closes the provider when
        /// released, and a failure status becomes a Win32Exception before the handle is returned.
        /// </summary>
        public static SafeAlgorithmHandle BCryptOpenAlgorithmProvider(string pszAlgId)
        {
            SafeAlgorithmHandle handle;
            PInvoke.BCryptOpenAlgorithmProvider(out handle, pszAlgId, null /* pszImplementation */, 0 /* dwFlags */)
                .ThrowOnError();
            
            return handle;
        }

        /// <summary>
        /// Uses the two-call pattern: the first call with a null buffer only reports the needed
        /// byte count, and the second fills a buffer of that size. The bytes are read as UTF-16,
        /// which suits string-valued properties only.
        /// </summary>
        public static string BCryptGetProperty(SafeHandle handle, string propertyName)
        {
            int resultLength;
            PInvoke.BCryptGetProperty(handle, propertyName, null, 0, out resultLength, 0).ThrowOnError();
            
            var result = new byte[resultLength];
            PInvoke.BCryptGetProperty(handle, propertyName, result, result.Length, out resultLength, 0).ThrowOnError();
            
            var resultString = Encoding.Unicode.GetString(result, 0, resultLength);

            // We need to strip the trailing NULL in the case of string properties
            var nullIndex = resultString.IndexOf('\0');
            // BCrypt includes the terminating NUL in string properties. For example
            // ChainingModeCFB comes back as 32 bytes, which is 16 UTF-16 characters ending in NUL;
            // cutting at that NUL leaves the 15 characters that match BCRYPT_CHAIN_MODE_CFB.
            if (nullIndex > -1)
            {
                resultString = resultString.Substring(0, nullIndex);
            }

            return resultString;
        }

        /// <summary>
        /// Sends the value as UTF-16 little-endian bytes, the wide-character form BCrypt string
        /// properties use; the Mode setter goes through this overload.
        /// </summary>
        public static void BCryptSetProperty(SafeHandle handle, string propertyName, string propertyValue)
        {
            var data = Encoding.Unicode.GetBytes(propertyValue);
            PInvoke.BCryptSetProperty(handle, propertyName, data, data.Length, 0).ThrowOnError();
        }

        /// <summary>
        /// Sends the integer as its four BitConverter bytes in machine byte order, which is the
        /// layout of a DWORD property such as MessageBlockLength.
        /// </summary>
        public static void BCryptSetProperty(SafeHandle handle, string propertyName, int propertyValue)
        {
            var data = BitConverter.GetBytes(propertyValue);
            PInvoke.BCryptSetProperty(handle, propertyName, data, data.Length, 0).ThrowOnError();
        }

        /// <summary>
        /// Passes the raw bytes unchanged, and CreateKey uses this to set the IV on a key handle. A
        /// null array fails on the Length read before the native call is made.
        /// </summary>
        public static void BCryptSetProperty(SafeHandle handle, string propertyName, byte[] propertyValue)
        {
            PInvoke.BCryptSetProperty(handle, propertyName, propertyValue, propertyValue.Length, 0).ThrowOnError();
        }

        /// <summary>
        /// Builds a KeyDataBlob: the 12-byte header of three 32-bit fields followed by the raw key
        /// bytes, so a 16-byte AES-128 key gives a 28-byte blob. No key object buffer is passed, so
        /// BCrypt allocates the key object itself, and the returned SafeKeyHandle destroys it on
        /// release.
        /// </summary>
        public static SafeKeyHandle BCryptImportKey(SafeAlgorithmHandle handle, byte[] key)
        {
            var bCRYPT_KEY_DATA_BLOB_HEADER = new BCRYPT_KEY_DATA_BLOB_HEADER(key);
            
            var structSize = Marshal.SizeOf<BCRYPT_KEY_DATA_BLOB_HEADER>();
            var blob = new byte[structSize + key.Length];

            // The header is marshalled to unmanaged memory and copied back out because
            // StructureToPtr produces the exact native layout. The temporary block is freed as
            // soon as its bytes are in the blob.
            var structPtr = Marshal.AllocHGlobal(structSize);
            Marshal.StructureToPtr(bCRYPT_KEY_DATA_BLOB_HEADER, structPtr, true);
            Marshal.Copy(structPtr, blob, 0, structSize);
            Marshal.FreeHGlobal(structPtr);

            // The key bytes go directly after the header, where BCrypt reads cbKeyData bytes of
            // key material.
            Buffer.BlockCopy(key, 0, blob, structSize, key.Length);

            SafeKeyHandle safeKeyHandle;
            PInvoke.BCryptImportKey(
                handle, // BCRYPT_ALG_HANDLE
                IntPtr.Zero, // STALE
                BCRYPT_KEY_DATA_BLOB, // KeyDataBlob
                out safeKeyHandle, // BCRYPT_KEY_HANDLE
                null, 0, // STALE
                blob, blob.Length, // pbInput, cbInput
                0 // dwFlags
            ).ThrowOnError();

            return safeKeyHandle;
        }

        /// <summary>
        /// Pins both backing arrays for the length of the native call and passes pointers moved
        /// forward by each segment's offset, so callers can work inside larger buffers. Padding
        /// info, IV buffer and flags are all null or zero, so BCrypt adds no padding and the input
        /// length must already suit the block rules. The IV is not passed here; CreateKey stores it
        /// on the key handle instead.
        /// </summary>
        public static unsafe void BCryptEncrypt(
            SafeKeyHandle key,
            ArraySegment<byte> input,
            ArraySegment<byte> output,
            out int outputLength)
        {
            fixed (byte* pinputBuffer = input.Array)
            {
                fixed (byte* poutputBuffer = output.Array)
                {
                    PInvoke.BCryptEncrypt(
                        key,
                        pinputBuffer + input.Offset,
                        input.Count,
                        IntPtr.Zero, IntPtr.Zero, 0,
                        poutputBuffer + output.Offset, output.Count,
                        out outputLength, 0).ThrowOnError();
                }
            }
        }

        /// <summary>
        /// Mirrors BCryptEncrypt for decryption, with the same pinning, offset arithmetic and null
        /// padding, IV and flag arguments. outputLength receives the number of bytes BCrypt wrote.
        /// </summary>
        public static unsafe void BCryptDecrypt(
            SafeKeyHandle key,
            ArraySegment<byte> input,
            ArraySegment<byte> output,
            out int outputLength)
        {
            fixed (byte* pinputBuffer = input.Array)
            {
                fixed (byte* poutputBuffer = output.Array)
                {
                    PInvoke.BCryptDecrypt(
                        key,
                        pinputBuffer + input.Offset,
                        input.Count,
                        IntPtr.Zero, IntPtr.Zero, 0,
                        poutputBuffer + output.Offset, output.Count,
                        out outputLength, 0).ThrowOnError();
                }
            }
        }

        /// <summary>
        /// NTSTATUS value passed to or returned from the BCrypt API.
        /// https://learn.microsoft.com/en-us/windows/win32/api/_secauthn/ for more info
        /// </summary>
        private struct NTSTATUS : IEquatable<NTSTATUS>
        {
            /// <summary>
            /// Only the success value is named. Any other status is held as an unnamed enum value,
            /// because the constructors cast raw integers to Code.
            /// </summary>
            public enum Code
            {
                Success = 0x00000000, // STATUS_SUCCESS
            }

            /// <summary>
            /// The single 32-bit field keeps the struct the same size as a native NTSTATUS, so the
            /// P/Invoke signatures can return it directly.
            /// </summary>
            private readonly Code _value;

            public bool Equals(NTSTATUS other)
            {
                return _value == other._value;
            }

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                if (obj is NTSTATUS s)
                {
                    return Equals(s);
                }

                return false;
            }

            /// <summary>
            /// The hash is the raw status value, which matches Equals comparing that same value.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)this._value;
            }

            public NTSTATUS(int i)
            {
                _value = (Code)i;
            }

            /// <summary>
            /// Accepts uint so that statuses with the high bit set can be written as unsigned hex
            /// literals. In the default unchecked context the cast keeps the same 32 bits.
            /// </summary>
            public NTSTATUS(uint i)
            {
                _value = (Code)i;
            }

            public NTSTATUS(Code i)
            {
                _value = i;
            }

            public static bool operator ==(NTSTATUS s1, NTSTATUS s2)
            {
                return s1._value == s2._value;
            }

            /// <summary>
            /// Lets a returned status be compared directly against a Code value, as the handle
            /// release methods do with Code.Success.
            /// </summary>
            public static bool operator ==(NTSTATUS s1, Code s2)
            {
                return s1._value == s2;
            }

            public static bool operator !=(NTSTATUS s1, NTSTATUS s2)
            {
                return s1._value != s2._value;
            }

            public static bool operator !=(NTSTATUS s1, Code s2)
            {
                return s1._value != s2;
            }
            
            /// <summary>
            /// Throws only when both top bits are set, which is severity 3. Statuses with top bits
            /// 00, 01 or 10 return silently and the caller carries on. For example, 0xC000000D has
            /// both bits set and throws, while 0x80000005 has only bit 31 set and does not.
            /// </summary>
            public void ThrowOnError()
            {
                // https://learn.microsoft.com/en-us/windows-hardware/drivers/kernel/using-ntstatus-values
                //
                // 0-1-2-3
                // -------
                // 3: sev, 00 success, 01 informational, 10 warning, 11 error
                // 2: customer, 0 - provided by microsoft, 1 - customer
                // 1: reserved
                // 0: facility
                //
                // Software that you customize uses the two high-order bits (bits 31:30) to distinguish between
                // successful NTSTATUS values (0, the lowest success level) and unsuccessful NTSTATUS values
                // (3, the highest severity level).
                if (((int)_value & 0xC0000000) == 0xC0000000)
                {
                    // The exception's NativeErrorCode carries the raw status value.
                    throw new Win32Exception((int)_value);
                }
            }
        }

        /// <summary>
        /// Sequential layout keeps the fields in declaration order, matching the native header that
        /// BCryptImportKey reads from the start of the blob.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct BCRYPT_KEY_DATA_BLOB_HEADER
        {
            // Defines a BLOB type according to the following table. KeyDataBlob
            private const uint BCRYPT_KEY_DATA_BLOB_MAGIC = 0x4d42444b;
            private const uint BCRYPT_KEY_DATA_BLOB_VERSION1 = 0x00000001;

            // BLOB type marker.
            private readonly uint dwMagic;

            // Size of this header block in bytes.
            private readonly uint dwVersion;

            // Size of this data blob in bytes.
            private readonly int cbKeyData;

            /// <summary>
            /// Fills the magic and version fields with the KeyDataBlob constants and records the
            /// key length. The caller must append exactly that many key bytes after the header.
            /// </summary>
            public BCRYPT_KEY_DATA_BLOB_HEADER(byte[] key)
            {
                this.dwMagic = BCRYPT_KEY_DATA_BLOB_MAGIC;
                this.dwVersion = BCRYPT_KEY_DATA_BLOB_VERSION1;
                this.cbKeyData = key.Length;
            }
        }

        /// <summary>
        /// Owns a BCrypt algorithm provider handle. The parameterless constructor lets the
        /// marshaller create an instance for the out parameter of BCryptOpenAlgorithmProvider and
        /// then store the native handle in it.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Unicode)]
        public class SafeAlgorithmHandle : SafeHandle
        {
            public SafeAlgorithmHandle() : base(IntPtr.Zero, true)
            {

            }

            /// <summary>
            /// Initializes a new instance of <see cref="SafeAlgorithmHandle"/>.
            /// <para>This can be used as an owned GCHandle when accessing pinned pointers like unmanaged buffers.</para>
            /// </summary>
            /// <param name="handle">Access handle information.</param>
            /// <param name="ownsHandle">
            /// If this instance owns handle it will call BCryptCloseAlgorithmProvider when released, otherwise it considers it as weak reference.
            /// </param>
            public SafeAlgorithmHandle(IntPtr handle, bool ownsHandle = true) : base(IntPtr.Zero, ownsHandle)
            {
                SetHandle(handle);
            }

            /// <summary>
            /// Zero is the only invalid value, and SafeHandle does not call ReleaseHandle for an
            /// invalid handle, so zero never reaches BCryptCloseAlgorithmProvider.
            /// </summary>
            public override bool IsInvalid => handle == IntPtr.Zero;

            /// <summary>
            /// Runs once when the handle is disposed or finalized, and returns whether the close
            /// call reported success.
            /// </summary>
            protected override bool ReleaseHandle()
            {
                const int dwFlags = 0;
                return PInvoke.BCryptCloseAlgorithmProvider(handle, dwFlags) == NTSTATUS.Code.Success;
            }
        }

        /// <summary>
        /// Follows the same pattern as SafeAlgorithmHandle for key handles. The marshaller creates
        /// it for BCryptImportKey's out parameter, and BCryptDestroyKey frees the key on release;
        /// each transform owns one and disposes it.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Unicode)]
        public class SafeKeyHandle : SafeHandle
        {
            public SafeKeyHandle() : base(IntPtr.Zero, true)
            {

            }

            /// <summary>
            /// Initializes a new instance of <see cref="SafeKeyHandle"/>.
            /// <para>This can be used as an owned GCHandle when accessing pinned pointers like unmanaged buffers.</para>
            /// </summary>
            /// <param name="handle">Access handle information.</param>
            /// <param name="ownsHandle">
            /// If this instance owns handle it will call BCryptDestroyKey when released, otherwise it considers it as weak reference.
            /// </param>
            public SafeKeyHandle(IntPtr handle, bool ownsHandle = true) : base(IntPtr.Zero, ownsHandle)
            {
                SetHandle(handle);
            }

            public override bool IsInvalid => handle == IntPtr.Zero;

            protected override bool ReleaseHandle()
            {
                return PInvoke.BCryptDestroyKey(handle) == NTSTATUS.Code.Success;
            }
        }

        /// <summary>
        /// Raw CNG entry points. ExactSpelling is set because these functions have no A or W name
        /// variants, and each returns its status as NTSTATUS, which the wrappers check with
        /// ThrowOnError.
        /// </summary>
        private static class PInvoke
        {
            [DllImport("BCrypt", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern NTSTATUS BCryptCloseAlgorithmProvider(
                [In] IntPtr hAlgorithm, // BCRYPT_ALG_HANDLE
                [In] int dwFlags = 0);

            [DllImport("BCrypt", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern NTSTATUS BCryptOpenAlgorithmProvider(
                [Out] out SafeAlgorithmHandle phAlgorithm,
                [In] [MarshalAs(UnmanagedType.LPWStr)]
                string pszAlgId,
                [In] [MarshalAs(UnmanagedType.LPWStr)] 
                string pszImplementation,
                [In] int dwFlags);

            /// <summary>
            /// pbOutput may be null with cbOutput 0 to get only the needed size in pcbResult;
            /// BCryptGetProperty above relies on this.
            /// </summary>
            [DllImport("BCrypt", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern NTSTATUS BCryptGetProperty(
                [In] SafeHandle /* BCRYPT_HANDLE */ hObject,
                [In] string pszProperty,
                [Out] [MarshalAs(UnmanagedType.LPArray)] byte[] pbOutput,
                [In] int cbOutput,
                [Out] out int pcbResult,
                [In] int dwFlags = 0);

            [DllImport("BCrypt", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern NTSTATUS BCryptSetProperty(
                [In] SafeHandle hObject,
                [In] string pszProperty,
                [In] [MarshalAs(UnmanagedType.LPArray)] byte[] pbInput,
                [In] int cbInput,
                [In] int dwFlags = 0);

            [DllImport("BCrypt", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern NTSTATUS BCryptDestroyKey(
                [In] IntPtr hKey);
            
            /// <summary>
            /// A null pbKeyObject with cbKeyObject 0 leaves allocation of the key object to BCrypt.
            /// hImportKey is zero because the blob is not encrypted with another key.
            /// </summary>
            [DllImport("BCrypt", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern NTSTATUS BCryptImportKey(
                [In] SafeAlgorithmHandle hAlgorithm,
                [In] IntPtr hImportKey,
                [In] [MarshalAs(UnmanagedType.LPWStr)] string pszBlobType,
                [Out] out SafeKeyHandle phKey,
                [In] byte[] pbKeyObject,
                [In] int cbKeyObject,
                [In] byte[] pbInput,
                [In] int cbInput,
                [In] int dwFlags = 0);
            
            /// <summary>
            /// Pointer parameters, rather than arrays, let the wrappers point into the middle of a
            /// pinned array.
            /// </summary>
            [DllImport("BCrypt", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern unsafe NTSTATUS BCryptEncrypt(
                [In] SafeKeyHandle hKey,
                [In /* Size_Is(cbInput) */] byte* pbInput,
                [In] int cbInput,
                [In] IntPtr pPaddingInfo,
                [In] IntPtr pbIV,
                [In] int cbIV,
                [Out /* Size_Is(cbOutput) */] byte* pbOutput,
                [In] int cbOutput,
                [Out] out int pcbResult,
                [In] int dwFlags = 0);

            [DllImport("BCrypt", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
            public static extern unsafe NTSTATUS BCryptDecrypt(
                [In] SafeKeyHandle hKey,
                [In /* Size_Is(cbInput) */] byte* pbInput,
                [In] int cbInput,
                [In] IntPtr pPaddingInfo,
                [In] IntPtr pbIV,
                [In] int cbIV,
                [Out /* Size_Is(cbOutput) */] byte* pbOutput,
                [In] int cbOutput,
                [Out] out int pcbResult,
                [In] int dwFlags = 0);
        }
    }
   
    /// <summary>
    /// BCrypt based AES CFB algorithm.
    /// </summary>
    internal sealed class BCryptAesCfb : SymmetricAlgorithm
    {
        /// <summary>
        /// The provider handle holds the ChainingMode property and imports every key this instance
        /// creates. It is opened in the constructor and closed in Dispose.
        /// </summary>
        private readonly BCryptNative.SafeAlgorithmHandle _provider;

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesCfb"/> class.
        /// </summary>
        public BCryptAesCfb()
        {
            // The provider must be open before the assignments below, because the Mode setter
            // writes to it.
            _provider = BCryptNative.BCryptOpenAlgorithmProvider(BCryptNative.BCRYPT_AES_ALGORITHM);

            // Legal sizes are set before BlockSize and KeySize because the base setters check
            // against them. The block size is 128 bits only; keys may be 128, 192 or 256 bits, in
            // steps of 64.
            LegalBlockSizesValue = new KeySizes[] { new KeySizes(128, 128, 0) };
            LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 64) };

            BlockSize = 128;
            KeySize = 128;
            // CreateKey later turns FeedbackSize into the CFB segment length: 128 bits gives 16
            // bytes, one full AES block per feedback step.
            FeedbackSize = 128;
            // This goes through the overridden setter, so it writes ChainingModeCFB to the
            // provider. Padding likewise uses the overridden setter, which accepts only None and
            // Zeros.
            Mode = CipherMode.CFB;
            Padding = PaddingMode.Zeros;
        }

        /// <summary>
        /// Creates an <see cref="BCryptAesCfb"/> object.
        /// </summary>
        /// <param name="algoName">Not used, kept for compatibility.</param>
        /// <returns>A new instance of <see cref="BCryptAesCfb"/>.</returns>
        public static new SymmetricAlgorithm Create(string algoName = default)
        {
            // Each call opens a new provider handle, which the caller releases by disposing the
            // returned object.
            return new BCryptAesCfb();
        }

        /// <summary>
        /// The getter asks the provider on every read instead of caching, so it reports the mode
        /// BCrypt actually holds, and any value other than ChainingModeCFB throws. Only CFB can be
        /// set through this property.
        /// </summary>
        public override CipherMode Mode
        {
            get
            {
                var modeValue = BCryptNative.BCryptGetProperty(_provider, BCryptNative.BCRYPT_CHAINING_MODE);
                switch (modeValue)
                {
                    case BCryptNative.BCRYPT_CHAIN_MODE_CFB:
                        return CipherMode.CFB;
                    default:
                        throw new CryptographicException("Unknown ciphermode");
                }
            }

            set
            {
                string modeValue;
                switch (value)
                {
                    case CipherMode.CFB:
                        modeValue = BCryptNative.BCRYPT_CHAIN_MODE_CFB;// ChainingModeCFB
                        break;
                    default:
                        throw new CryptographicException("Unsupported ciphermode");
                }

                BCryptNative.BCryptSetProperty(_provider, BCryptNative.BCRYPT_CHAINING_MODE, modeValue);
            }
        }

        /// <summary>
        /// Closes only the provider. Key handles belong to the transforms, which destroy them in
        /// their own Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _provider?.Dispose();
            }
        }

        /// <summary>
        /// Each encryptor gets a freshly imported key handle carrying this key and IV, so
        /// transforms share no key state. BlockSize and Padding are read at this moment, and later
        /// changes do not reach an existing transform.
        /// </summary>
        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new BCryptAesAlgorithm(CreateKey(rgbKey, rgbIV), BlockSize, Padding, true);
        }

        /// <summary>
        /// The key must be imported before the IV and segment length can be set on its handle. With
        /// the default FeedbackSize of 128, MessageBlockLength is 16; a FeedbackSize of 8 would
        /// give 1.
        /// </summary>
        private BCryptNative.SafeKeyHandle CreateKey(byte[] key, byte[] iv)
        {
            var keyHandle = BCryptNative.BCryptImportKey(_provider, key);
            BCryptNative.BCryptSetProperty(keyHandle, BCryptNative.BCRYPT_INITIALIZATION_VECTOR, iv);

            var dwMessageBlockLength = FeedbackSize / 8; // bits -> bytes
            BCryptNative.BCryptSetProperty(keyHandle, BCryptNative.BCRYPT_MESSAGE_BLOCK_LENGTH, dwMessageBlockLength);

            return keyHandle;
        }

        /// <summary>
        /// Only None and Zeros are accepted. Zeros makes the encryptor extend its final input with
        /// zero bytes to a whole block, and None sends the final input unchanged.
        /// </summary>
        public override PaddingMode Padding
        {
            get => PaddingValue;
            set
            {
                if (value != PaddingMode.None && value != PaddingMode.Zeros)
                {
                    throw new CryptographicException("unsupported padding");
                }

                PaddingValue = value;
            }
        }

        /// <summary>
        /// Uses the same key setup as CreateEncryptor, with the transform set to decrypt.
        /// </summary>
        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new BCryptAesAlgorithm(CreateKey(rgbKey, rgbIV), BlockSize, Padding, false);
        }

        [Obsolete("only called from unit tests, not production ready code. never called in real world snmpv3 requests")]
        public override void GenerateKey()
        {
            // The key length comes from KeySize, so 128 bits gives 16 bytes. The second
            // Rfc2898DeriveBytes argument is a salt size, so a random 128-byte salt is generated
            // and each call yields different bytes.
            var keyLength = this.KeySize / 8;

            var pkbdf2 = new Rfc2898DeriveBytes("Key", 128);
            var key = pkbdf2.GetBytes(keyLength);

            KeyValue = key;
        }

        [Obsolete("only called from unit tests, not production ready code. never called in real world snmpv3 requests")]
        public override void GenerateIV()
        {
            // The IV length follows BlockSize, so 128 bits gives 16 bytes. It is derived the same
            // way as in GenerateKey, with a fresh random salt.
            var ivLength = this.BlockSize / 8;
            var pkbdf2 = new Rfc2898DeriveBytes("IV", 128);
            var iv = pkbdf2.GetBytes(ivLength);
            IVValue = iv;
        }

        /// <summary>
        /// An ICryptoTransform over one BCrypt key handle, which it owns. The direction is fixed at
        /// construction, and every transform call goes straight to BCryptEncrypt or BCryptDecrypt
        /// on that handle.
        /// </summary>
        private class BCryptAesAlgorithm : ICryptoTransform
        {
            private readonly BCryptNative.SafeKeyHandle _key;
            private readonly int _blockSize; // bits
            private readonly PaddingMode _padding;
            /// <summary>
            /// True for an encryptor and false for a decryptor; TransformBlock and
            /// TransformFinalBlock use it to pick the BCrypt call.
            /// </summary>
            private readonly bool _encrypt;

            public BCryptAesAlgorithm(BCryptNative.SafeKeyHandle key, int blockSize, PaddingMode padding, bool encrypt)
            {
                _key = key;
                _blockSize = blockSize;
                _padding = padding;
                _encrypt = encrypt;
            }

            /// <summary>
            /// Allocates an output the same size as the input, which fits because BCrypt adds no
            /// padding here. If BCrypt reports a different count, the result is trimmed to that
            /// length.
            /// </summary>
            private static byte[] BCryptSymmetricEncrypt(BCryptNative.SafeKeyHandle key, ArraySegment<byte> input)
            {
                var resultBuffer = new byte[input.Count];
                BCryptNative.BCryptEncrypt(key, input, new ArraySegment<byte>(resultBuffer), out var resultSize);

                if (resultSize != resultBuffer.Length)
                {
                    var rv = new byte[resultSize];
                    Buffer.BlockCopy(resultBuffer, 0, rv, 0, resultSize);
                    resultBuffer = rv;
                }

                return resultBuffer;
            }

            private static byte[] BCryptSymmetricDecrypt(BCryptNative.SafeKeyHandle key, ArraySegment<byte> input)
            {
                var resultBuffer = new byte[input.Count];
                BCryptNative.BCryptDecrypt(key, input, new ArraySegment<byte>(resultBuffer), out var resultSize);

                if (resultSize != resultBuffer.Length)
                {
                    var rv = new byte[resultSize];
                    Buffer.BlockCopy(resultBuffer, 0, rv, 0, resultSize);
                    resultBuffer = rv;
                }

                return resultBuffer;
            }

            /// <summary>
            /// All checks run before any native call. The input must be a positive whole number of
            /// blocks: with 16-byte blocks, 48 bytes passes and 20 bytes throws. Returns the number
            /// of bytes written at outputOffset.
            /// </summary>
            public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
            {
                if (inputBuffer == null)
                {
                    throw new ArgumentNullException(nameof(inputBuffer));
                }

                if (inputOffset < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(inputOffset));
                }

                if (inputCount <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(inputCount));
                }

                if (inputCount % InputBlockSize != 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(inputCount), "Cryptography must transform whole block");
                }

                if (inputCount > inputBuffer.Length - inputOffset)
                {
                    throw new ArgumentOutOfRangeException(nameof(inputOffset), "Cryptography transform beyond end of buffer");
                }

                if (outputBuffer == null)
                {
                    throw new ArgumentNullException(nameof(outputBuffer));
                }

                if (inputCount > outputBuffer.Length - outputOffset)
                {
                    throw new ArgumentOutOfRangeException(nameof(outputOffset), "Cryptography transform beyond end of buffer");
                }

                var input = new ArraySegment<byte>(inputBuffer, inputOffset, inputCount);
                // The output segment spans the rest of the buffer, not just inputCount bytes; the
                // checks above already ensure at least inputCount bytes fit.
                var output = new ArraySegment<byte>(outputBuffer, outputOffset, outputBuffer.Length - outputOffset);

                return _encrypt ? EncryptBlocks(input, output) : DecryptBlocks(input, output);
            }

            /// <summary>
            /// Encrypts into a temporary array, then copies it to the output position. The byte
            /// count BCrypt produced is what TransformBlock returns. An empty input writes nothing
            /// and returns 0.
            /// </summary>
            private int EncryptBlocks(ArraySegment<byte> input, ArraySegment<byte> output)
            {
                if (input.Count > 0)
                {
                    var transformedText = BCryptSymmetricEncrypt(_key, input);
                    Buffer.BlockCopy(transformedText, 0, output.Array, output.Offset, transformedText.Length);
                    return transformedText.Length;
                }

                return 0;
            }

            private int DecryptBlocks(ArraySegment<byte> input, ArraySegment<byte> output)
            {
                if (input.Count > 0)
                {
                    var transformedText = BCryptSymmetricDecrypt(_key, input);
                    Buffer.BlockCopy(transformedText, 0, output.Array, output.Offset, transformedText.Length);
                    return transformedText.Length;
                }

                return 0;
            }

            /// <summary>
            /// Unlike TransformBlock, encryption here accepts zero-length and partial-block input,
            /// because the input is padded first. Decryption still requires whole blocks.
            /// </summary>
            public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
            {
                if (inputBuffer == null)
                {
                    throw new ArgumentNullException(nameof(inputBuffer));
                }

                if (inputOffset < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(inputOffset));
                }

                if (inputCount < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(inputCount));
                }

                if (inputCount > inputBuffer.Length - inputOffset)
                {
                    throw new ArgumentOutOfRangeException(nameof(inputCount), "Cryptography transform beyond end of buffer");
                }

                var input = new ArraySegment<byte>(inputBuffer, inputOffset, inputCount);

                if (_encrypt)
                {
                    // With Zeros padding, 20 input bytes become 32 (12 zero bytes added) before
                    // encryption. With None, the input is passed as it is, and BCrypt decides
                    // whether its length is acceptable.
                    var paddedInput = PadBlock(input);
                    return BCryptSymmetricEncrypt(_key, paddedInput);
                }
                else
                {
                    if (inputCount % InputBlockSize != 0)
                    {
                        throw new CryptographicException("Cannot decrypt partial block");
                    }

                    // Decrypts into a buffer of the ciphertext length, then DepadBlock copies the
                    // decrypted span out. No padding bytes are removed, so a 20-byte plaintext
                    // encrypted with Zeros comes back as 32 bytes.
                    var resultBuffer = new byte[inputCount];
                    var decryptLength = DecryptBlocks(input, new ArraySegment<byte>(resultBuffer));
                    return DepadBlock(new ArraySegment<byte>(resultBuffer, 0, decryptLength));
                }
            }

            /// <summary>
            /// Returns how many zero bytes bring blockBytes up to a whole block. With 16-byte
            /// blocks, 20 gives 16 - 4 = 12; 32 gives 16, which is reset to 0; 0 also gives 0, so
            /// aligned or empty input gets no extra block.
            /// </summary>
            private int CountPaddingBytes(int blockBytes)
            {
                var blockWidthBytes = _blockSize / 8;
                var paddingCount = blockWidthBytes - blockBytes % blockWidthBytes;
                if (paddingCount == blockWidthBytes)
                {
                    paddingCount = 0;
                }

                return paddingCount;
            }

            /// <summary>
            /// When padding, it copies into a new array, so the caller's buffer is left unchanged.
            /// In None mode the original segment is returned without copying.
            /// </summary>
            private ArraySegment<byte> PadBlock(ArraySegment<byte> input)
            {
                if (_padding == PaddingMode.Zeros)
                {
                    var output = new byte[input.Count + CountPaddingBytes(input.Count)];
                    Buffer.BlockCopy(input.Array, input.Offset, output, 0, input.Count);
                    return new ArraySegment<byte>(output);
                }
                else
                {
                    return input;
                }
            }

            /// <summary>
            /// Copies the segment into an array of exactly its length and removes no bytes.
            /// </summary>
            private byte[] DepadBlock(ArraySegment<byte> input)
            {
                var output = new byte[input.Count];
                Buffer.BlockCopy(input.Array, input.Offset, output, 0, input.Count);
                return output;
            }

            public bool CanReuseTransform => true;

            public bool CanTransformMultipleBlocks => true;

            /// <summary>
            /// Input and output block sizes are both 16 bytes for the 128-bit block size the
            /// algorithm allows.
            /// </summary>
            public int InputBlockSize => _blockSize / 8;

            public int OutputBlockSize => _blockSize / 8;

            /// <summary>
            /// Destroys the key handle this transform owns; the provider it came from stays open
            /// until the BCryptAesCfb instance is disposed.
            /// </summary>
            public void Dispose()
            {
                _key?.Dispose();
            }
        }

    }

    /// <summary>
    /// Exceptions relating to the BCrypt AES algorithms.
    /// </summary>
    [Serializable]
    public class BCryptAesException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesException"/> class.
        /// </summary>
        public BCryptAesException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BCryptAesException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the cause of the current exception, or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
        public BCryptAesException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BCryptAesException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
        protected BCryptAesException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}

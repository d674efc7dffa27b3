/*
 * Keeps a value of a supported primitive, string or byte array as encoded bytes and decodes it
 * again on every read. The static constructor installs an encoder and a decoder for each supported
 * type. Multibyte numbers pass through FixOrder, so buffers are big-endian on any host. A
 * FixedLength override makes the Value setter and Equals fit encodings to one size, and Reset
 * zeroes the buffer in place.
 */
using System;
using System.Text;

namespace ValteMex.Common
{
    public class ByteArrayValueType<TDataType> : IEquatable<TDataType>, IAutoReset
    {
        #region Class static collections

        public static readonly Func<TDataType, byte[]> GetBytes;
        public static readonly Func<byte[], TDataType> GetData;

        static ByteArrayValueType()
        {
            // These defaults are for the closed type being initialised. A type not assigned below
            // keeps them and throws NotSupportedException, naming the type, on any conversion.
            GetBytes = x => { throw new NotSupportedException(typeof(TDataType).ToString()); };
            GetData = x => { throw new NotSupportedException(typeof(TDataType).ToString()); };

            // Numeric and char values are reversed by FixOrder, strings use UTF-8, and byte arrays
            // pass through without copying.
            ByteArrayValueType<bool>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<byte>.GetBytes = x => new[] {x};
            ByteArrayValueType<byte[]>.GetBytes = x => x;
            ByteArrayValueType<char>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<double>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<float>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<short>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<int>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<long>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<ushort>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<uint>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<ulong>.GetBytes = x => FixOrder(BitConverter.GetBytes(x));
            ByteArrayValueType<string>.GetBytes = x => Encoding.UTF8.GetBytes(x);

            // Decoders undo FixOrder before BitConverter reads from index 0, so the buffer must
            // hold at least the type's size; the byte decoder reads only the first byte.
            ByteArrayValueType<bool>.GetData = x => BitConverter.ToBoolean(FixOrder(x), 0);
            ByteArrayValueType<byte>.GetData = x => x[0];
            ByteArrayValueType<byte[]>.GetData = x => x;
            ByteArrayValueType<char>.GetData = x => BitConverter.ToChar(FixOrder(x), 0);
            ByteArrayValueType<double>.GetData = x => BitConverter.ToDouble(FixOrder(x), 0);
            ByteArrayValueType<float>.GetData = x => BitConverter.ToSingle(FixOrder(x), 0);
            ByteArrayValueType<short>.GetData = x => BitConverter.ToInt16(FixOrder(x), 0);
            ByteArrayValueType<int>.GetData = x => BitConverter.ToInt32(FixOrder(x), 0);
            ByteArrayValueType<long>.GetData = x => BitConverter.ToInt64(FixOrder(x), 0);
            ByteArrayValueType<ushort>.GetData = x => BitConverter.ToUInt16(FixOrder(x), 0);
            ByteArrayValueType<uint>.GetData = x => BitConverter.ToUInt32(FixOrder(x), 0);
            ByteArrayValueType<ulong>.GetData = x => BitConverter.ToUInt64(FixOrder(x), 0);
            ByteArrayValueType<string>.GetData = x => Encoding.UTF8.GetString(x);
        }

        /// <summary>
        /// Returns a reversed copy on little-endian hosts and leaves the input untouched; e.g. int
        /// 1 gives 01 00 00 00 from BitConverter and becomes 00 00 00 01. Null and one-byte arrays
        /// come back as is.
        /// </summary>
        private static byte[] FixOrder(byte[] bytes)
        {
            if (bytes != null && bytes.Length > 1 && BitConverter.IsLittleEndian)
            {
                var copy = new byte[bytes.Length];
                Array.Copy(bytes, copy, copy.Length);
                Array.Reverse(copy);
                return copy;
            }
            return bytes;
        }

        #endregion

        private ByteArrayValueType()
        {
        }
        protected ByteArrayValueType(TDataType value)
        {
            Value = value;
        }

        /// <summary>
        /// Zero means variable length; a positive override makes the setter and Equals fit every
        /// encoding to exactly this many bytes.
        /// </summary>
        public virtual int FixedLength { get { return 0; } }

        #region Data representation members

        private byte[] _data;
        public TDataType Value
        {
            get { return GetData(_data); }
            private set
            {
                var data = GetBytes(value);
                // On a size mismatch the encoding is right-aligned in a zeroed buffer, reusing one
                // of the right size: longer input keeps its last bytes, and shorter input is
                // left-padded. With FixedLength 2, int 0x01020304 encodes 01 02 03 04 and stores
                // 03 04; with FixedLength 4, short 5 stores 00 00 00 05; null stores all zeros.
                if (FixedLength > 0 && (data == null || (data.Length != FixedLength)))
                {
                    if (_data == null || (_data.Length != FixedLength))
                        _data = new byte[FixedLength];
                    else
                        Array.Clear(_data, 0, _data.Length);

                    if (data != null)
                    {
                        var copyFromOffset = (data.Length > FixedLength) ? (data.Length - FixedLength) : 0;
                        var copyToOffset = (data.Length > FixedLength) ? 0 : (FixedLength - data.Length);

                        var length = (data.Length > FixedLength) ? FixedLength : data.Length;

                        Array.Copy(data, copyFromOffset, _data, copyToOffset, length);
                    }
                }
                else
                    _data = data;
            }
        }

        #endregion

        public bool Equals(TDataType other)
        {
            // The other value is encoded and fitted exactly as the setter would do it, so the
            // comparison is on stored bytes rather than decoded values.
            var otherBytes = other != null ? GetBytes(other) : null;
            if (FixedLength > 0 && otherBytes != null && otherBytes.Length != FixedLength)
            {
                var fixedBytes = new byte[FixedLength];
                var copyLength = Math.Min(otherBytes.Length, FixedLength);
                Array.Copy(otherBytes, otherBytes.Length - copyLength, fixedBytes, FixedLength - copyLength, copyLength);
                otherBytes = fixedBytes;
            }

            // Both null counts as equal; otherwise the lengths and then each byte must match.
            if (otherBytes == null && _data == null) return true;

            if (otherBytes == null || _data == null) return false;

            if (otherBytes.Length != _data.Length) return false;
            for (var i = 0; i < _data.Length; i++)
                if (otherBytes[i] != _data[i])
                    return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Uses the array's own hash, which in .NET follows the array instance rather than its
            // bytes.
            return _data == null ? 0 : _data.GetHashCode();
        }

        public static implicit operator TDataType(ByteArrayValueType<TDataType> value)
        {
            return value.Value;
        }

        /// <summary>
        /// Each conversion builds a new instance through the protected constructor, encoding the
        /// value once.
        /// </summary>
        public static implicit operator ByteArrayValueType<TDataType>(TDataType value)
        {
            return new ByteArrayValueType<TDataType>(value);
        }

        /// <summary>
        /// Zeroes the bytes in place and keeps the length, so a later Value read decodes zeros,
        /// e.g. 0 for int; a null buffer stays null.
        /// </summary>
        public void Reset()
        {
            if (_data != null)
                Array.Clear(_data, 0, _data.Length);
        }
    }
}

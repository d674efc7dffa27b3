/*
 * Base of the DER value types. Each subclass writes its own tag, length and content in WriteTo
 * using the shared helpers here. GetBytes returns the full encoding of a value tree by running
 * WriteTo against an in-memory stream. Constructed values encode their children with IntoBuffer
 * first, because DER places the length before the content.
 */
using System;
using System.IO;

namespace ValteMex.Orion.Security.Certificates.Models
{
    internal abstract class Value
    {
        public abstract void WriteTo(BinaryWriter writer);

        public byte[] GetBytes()
        {
            return IntoBuffer(WriteTo);
        }

        protected static void WriteType(BinaryWriter writer, UniversalClass universalClass, bool constructed = false)
        {
            // Sets bit 0x20 for constructed types, so the Sequence tag 0x10 becomes 0x30.
            writer.Write((byte)((byte)universalClass | (constructed ? 0x20 : 0x00)));
        }

        protected static void WriteLength(BinaryWriter writer, int length)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length), "Length must be non-negative");
            }

            // Short form: a length from 0 to 127 fits in one byte.
            if (length < 128)
            {
                writer.Write((byte)length);
                return;
            }

            // Long form: count the bytes the length needs, write that count with 0x80 set, then
            // write the length big-endian. For example, 300 needs two bytes and is written 82 01
            // 2C.
            var workingLength = length;
            var bytesRequired = 0;
            while (workingLength > 0)
            {
                workingLength >>= 8;
                bytesRequired++;
            }

            writer.Write((byte)(bytesRequired | 0x80));
            for (var i = bytesRequired - 1; i >= 0; i--)
            {
                writer.Write((byte)(length >> (8 * i) & 0xff));
            }
        }

        protected static byte[] IntoBuffer(Action<BinaryWriter> write)
        {
            var stream = new MemoryStream();
            var binaryWriter = new BinaryWriter(stream);
            write(binaryWriter);
            return stream.ToArray();
        }

        /// <summary>
        /// Universal ASN.1 tag numbers, written as the low bits of the identifier byte.
        /// </summary>
        protected enum UniversalClass
        {
            EndOfContent = 0x00,
            Boolean = 0x01,
            Integer = 0x02,
            BitString = 0x03,
            OctetString = 0x04,
            Null = 0x05,
            ObjectIdentifier = 0x06,
            ObjectDescriptor = 0x07,
            External = 0x08,
            Real = 0x09,
            Enumerated = 0x0A,
            EmbeddedPdv = 0x0B,
            Utf8String = 0x0c,
            RelativeOid = 0x0D,
            Sequence = 0x10,
            Set = 0x11,
            NumericString = 0x12,
            PrintableString = 0x13,
            T61String = 0x14,
            VideotexString = 0x15,
            Ia5String = 0x16,
            UtcTime = 0x17,
            GeneralizedTime = 0x18,
            GraphicString = 0x19,
            VisibleString = 0x1a,
            GeneralString = 0x1b,
            UniversalString = 0x1c,
            CharacterString = 0x1d,
            BmpString = 0x1e
        }
    }
}

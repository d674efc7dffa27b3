/*
 * Holds an integer as big-endian bytes and writes it as a DER INTEGER: tag 0x02, then length, then
 * minimal content.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;

namespace ValteMex.Orion.Security.Certificates.Models
{
    internal class Integer : Value
    {
        public Integer(int v)
        {
            Value = v;
        }

        /// <summary>
        /// A null array becomes zero through the Value setter, stored as the single byte 0x00.
        /// </summary>
        public Integer(byte[] bigEndianBytes)
        {
            if (bigEndianBytes == null)
            {
                Value = new BigInteger(0);
                return;
            }

            BigEndianBytes = bigEndianBytes;
        }

        /// <summary>
        /// BigInteger works in little-endian order, so both accessors reverse a copy of the bytes.
        /// </summary>
        public BigInteger Value
        {
            get
            {
                var bytes = new byte[BigEndianBytes.Length];
                Array.Copy(BigEndianBytes, bytes, bytes.Length);
                Array.Reverse(bytes);
                return new BigInteger(bytes);
            }
            set
            {
                var bytes = value.ToByteArray();
                Array.Reverse(bytes);
                BigEndianBytes = bytes;
            }
        }

        public byte[] BigEndianBytes { get; set; }

        public override void WriteTo(BinaryWriter writer)
        {
            WriteType(writer, UniversalClass.Integer);
            var nonZeroIndex = BigEndianBytes.TakeWhile(t => t == 0x00)
                .Count();

            // Empty or all-zero input still needs one content byte, written as 02 01 00.
            if (BigEndianBytes.Length - nonZeroIndex == 0)
            {
                WriteLength(writer, 1);
                writer.Write((byte)0x00);
                return;
            }

            // A first remaining byte above 0x7f would read as negative, so a 0x00 is prepended and
            // counted in the length. For example, {0x00,0x80,0x01} skips one zero and writes 02 03
            // 00 80 01.
            if (BigEndianBytes[nonZeroIndex] > 0x7f)
            {
                WriteLength(writer, BigEndianBytes.Length - nonZeroIndex + 1);
                writer.Write((byte)0x00);
            }
            else
            {
                WriteLength(writer, BigEndianBytes.Length - nonZeroIndex);
            }

            for (var i = nonZeroIndex; i < BigEndianBytes.Length; i++)
            {
                writer.Write(BigEndianBytes[i]);
            }
        }
    }
}

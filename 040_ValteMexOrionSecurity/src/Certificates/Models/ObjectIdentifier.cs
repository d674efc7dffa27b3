/*
 * Parses a dotted OID string into integer arcs and writes them as a DER OBJECT IDENTIFIER. The
 * first two arcs are packed as 40×first+second into one byte, and each later arc is written in
 * base-128.
 */
using System.IO;
using System.Linq;

namespace ValteMex.Orion.Security.Certificates.Models
{
    internal class ObjectIdentifier : Value
    {
        public ObjectIdentifier(string oidString)
        {
            // int.Parse throws FormatException for an empty or non-numeric arc.
            Value = oidString.Split('.')
                .Select(int.Parse)
                .ToArray();
        }

        public int[] Value { get; set; }

        public override void WriteTo(BinaryWriter writer)
        {
            WriteType(writer, UniversalClass.ObjectIdentifier);
            var buffer = IntoBuffer(valueWriter =>
            {
                valueWriter.Write((byte)((Value[0] * 40) + Value[1]));
                foreach (var c in Value.Skip(2))
                {
                    WriteInt(valueWriter, c);
                }
            });
            WriteLength(writer, buffer.Length);
            writer.Write(buffer);
        }

        /// <summary>
        /// Recursion writes the high-order 7-bit groups first with 0x80 set, leaving only the last
        /// byte without it. For example, 113549 becomes 86 F7 0D.
        /// </summary>
        private static void WriteInt(BinaryWriter writer, int i, bool withContinuationBit = false)
        {
            if (i > 127)
            {
                WriteInt(writer, i >> 7, true);
            }

            var b = (byte)(i & 0x7f);
            if (withContinuationBit)
            {
                b = (byte)(b | 0x80);
            }
            writer.Write(b);
        }
    }
}

/*
 * Writes Value as a DER PrintableString with tag 0x13. ASCII encoding gives one byte per
 * character, so the counted length matches the written bytes.
 */
using System.IO;
using System.Text;

namespace ValteMex.Orion.Security.Certificates.Models
{
    internal class PrintableString : Value
    {
        public string Value { get; set; }

        public override void WriteTo(BinaryWriter writer)
        {
            WriteType(writer, UniversalClass.PrintableString);
            WriteLength(writer, Encoding.ASCII.GetByteCount(Value));
            writer.Write(Encoding.ASCII.GetBytes(Value));
        }
    }
}

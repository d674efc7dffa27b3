/*
 * Writes the wrapped value's full DER encoding inside an OCTET STRING (tag 0x04). The encoding is
 * buffered first because its length must be written before it.
 */
using System.IO;

namespace ValteMex.Orion.Security.Certificates.Models
{
    internal class OctetStringWrapper : Value
    {
        public Value WrappedValue { get; set; }

        public override void WriteTo(BinaryWriter writer)
        {
            WriteType(writer, UniversalClass.OctetString);
            var bytes = IntoBuffer(w =>
            {
                WrappedValue.WriteTo(w);
            });
            WriteLength(writer, bytes.Length);
            writer.Write(bytes);
        }
    }
}

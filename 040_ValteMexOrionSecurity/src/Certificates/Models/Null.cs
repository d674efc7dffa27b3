/*
 * Writes a DER NULL: tag 0x05 followed by a zero length byte and no content.
 */
using System.IO;

namespace ValteMex.Orion.Security.Certificates.Models
{
    internal class Null : Value
    {
        public override void WriteTo(BinaryWriter writer)
        {
            WriteType(writer, UniversalClass.Null);
            WriteLength(writer, 0);
        }
    }
}

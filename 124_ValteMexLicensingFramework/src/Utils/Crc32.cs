// CRC-32 hash (4 bytes) used for machine-info checksums; the algorithm comes from the Crc32.NET package.
namespace ValteMex.Licensing.Framework
{
    internal class Crc32 : Force.Crc32.Crc32Algorithm
    {
    }
}
